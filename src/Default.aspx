<%@ Page Language="C#" %>
<%@ Register Src="node.ascx" TagName="node" TagPrefix="uc1" %>
<html>
<body>
    <form runat="server">
        <uc1:node ID="node" runat="server" />
    </form>
</body>
</html>
