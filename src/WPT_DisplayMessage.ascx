<%@ Control Language="C#" Inherits="WPT_DisplayMessage" %>
<asp:Label ID="lblMessage" runat="server" ForeColor="Red" />
