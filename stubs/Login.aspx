<%-- Stand-in for the larger program's sign-in, which is not rebuilt: copies UserID, SecurityLevel, ExceptionDisplayFlag
     and TempUnitF from the query string into the session ("0" where one is absent) and opens the start page. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        foreach (String strKey in new String[] { "UserID", "SecurityLevel", "ExceptionDisplayFlag", "TempUnitF" })
        {
            Session[strKey] = Request.QueryString[strKey] ?? "0";
        }
        Response.Redirect("~/src/Default.aspx");
    }
</script>
