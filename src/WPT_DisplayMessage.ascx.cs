using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public class WPT_DisplayMessage : System.Web.UI.UserControl
{
    protected Label lblMessage;

    private String strMessage = "";

    public String Message
    {
        get { return strMessage; }
        set { strMessage = value; }
    }

    // Shows the message in a browser alert when the page loads.
    public void DisplayMessageBox()
    {
        Page.ClientScript.RegisterStartupScript(GetType(), "WPT_DisplayMessage", "alert('" + HttpUtility.JavaScriptStringEncode(strMessage) + "');", true);
    }

    // Shows the message in the control, in red.
    public void DisplayError()
    {
        lblMessage.Text = strMessage;
    }
}
