<%@ Control Language="C#" Inherits="Configuration_Repeater" %>
<%@ Register Src="WPT_DisplayMessage.ascx" TagName="WPT_DisplayMessage" TagPrefix="uc1" %>
<h3><asp:Label ID="Label5" runat="server" Text="Node Configuration" /></h3>
<table>
    <tr><td><asp:Label ID="Label1" runat="server" Text="Node ID" /></td>
        <td><asp:TextBox ID="txtNodeID" runat="server" MaxLength="4" /></td></tr>
    <tr><td><asp:Label ID="Label2" runat="server" Text="Node Name" /></td>
        <td><asp:TextBox ID="txtNodeName" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtNodeName" ErrorMessage="*" /></td></tr>
    <tr><td><asp:Label ID="Label4" runat="server" Text="Location" /></td>
        <td><asp:TextBox ID="txtLocation" runat="server" /></td></tr>
    <tr><td><asp:Label ID="Label6" runat="server" Text="BACnet ID" /></td>
        <td><asp:TextBox ID="txtBacnetID" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtBacnetID" ErrorMessage="*" /></td></tr>
    <tr><td><asp:Label ID="Label3" runat="server" Text="Node Type" /></td>
        <td><asp:DropDownList ID="NodeType_DropDownList" runat="server">
                <asp:ListItem Value="0" Text="Conventional" />
                <asp:ListItem Value="1" Text="Deadband" />
            </asp:DropDownList></td></tr>
</table>
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnCancel_Click" />
<uc1:WPT_DisplayMessage ID="objWPT_DisplayMessage" runat="server" />
<asp:GridView ID="gvNodes" runat="server" DataSourceID="SqlDataSource1" AutoGenerateColumns="false"
    OnRowDataBound="gvNodes_RowDataBound" OnRowCommand="gvNodes_RowCommand"
    OnSelectedIndexChanged="gvNodes_SelectedIndexChanged" OnRowCreated="gvNodes_RowCreated">
    <Columns>
        <asp:CommandField ShowSelectButton="true" CausesValidation="false" />
        <asp:TemplateField>
            <ItemTemplate><asp:ImageButton ID="btnDelete" runat="server" CommandName="DeleteNode" CausesValidation="false" CommandArgument='<%# Eval("NodeID") %>' AlternateText="Delete" /></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="Node ID">
            <ItemTemplate><asp:Label ID="lblNodeID" runat="server" Text='<%# String.Format("{0:X4}", Eval("NodeID")) %>' /></ItemTemplate>
        </asp:TemplateField>
        <asp:BoundField DataField="Mode" HeaderText="Mode" />
        <asp:BoundField DataField="NodeName" HeaderText="Node Name" />
        <asp:BoundField DataField="Location" HeaderText="Location" />
        <asp:BoundField DataField="BacnetID" HeaderText="BACnet ID" />
        <asp:BoundField DataField="IsDeadband" HeaderText="Node Type" />
    </Columns>
</asp:GridView>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:WPT %>"
    ProviderName="<%$ ConnectionStrings:WPT.ProviderName %>" SelectCommand="SELECT * FROM Node ORDER BY NodeID" />
