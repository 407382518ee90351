/*
 * Runs a page section for adding, editing and deleting nodes, whose IDs are typed and shown as
 * four-digit hexadecimal text but are stored and compared as integers. Loading the page or
 * cancelling fills the form with a suggested next ID from the business layer. Selecting a grid row
 * copies its cells into the form and switches the add button's caption to "Update". That caption
 * then decides in btnAdd_Click whether AddNode is called with its update flag set.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public class Configuration_Repeater : System.Web.UI.UserControl
{
    protected Label Label5;
    protected Label Label1;
    protected TextBox txtNodeID;
    protected Label Label2;
    protected TextBox txtNodeName;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected Label Label4;
    protected TextBox txtLocation;
    protected Label Label6;
    protected TextBox txtBacnetID;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected Label Label3;
    protected DropDownList NodeType_DropDownList;
    protected Button btnAdd;
    protected Button btnCancel;
    protected WPT_DisplayMessage objWPT_DisplayMessage;
    protected GridView gvNodes;
    protected SqlDataSource SqlDataSource1;

    /// <summary>
    /// A fresh instance is created with each instance of this control, so no state is kept across
    /// requests.
    /// </summary>
    private WPT_BusinessLayer objBusinessLayer = new WPT_BusinessLayer();
    private DBComponents objDBComponents = new DBComponents();
    
        
    protected void Page_Load(object sender, EventArgs e)
    {
        // Page_Load runs before the click handlers, so an ID box left empty on a postback is
        // filled with a suggested ID before btnAdd_Click reads it.
        if (!(IsPostBack) || (txtNodeID.Text == ""))
        {
            GetNextNodeID();
        }
    }
    protected void btnAdd_Click(object sender, EventArgs e)
    {

        Int32 intMode = 1;
        Int32 intNodeID = 0;
        Boolean boolStatus = false;
        String strErrorMsg = "";

        // NodeStartID is inclusive and NodeEndID is exclusive in the range check below, and both
        // are compared with the hex-parsed value.
        Int32 iMinId = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings["NodeStartID"].ToString());
        Int32 iMaxId = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings["NodeEndID"].ToString());
        int intNodeType = 0;
        try
        {
            // The ID is read as hex, so "01A5" parses to 421, and a "0x" prefix or a sign fails
            // the parse.
            if (txtNodeID.Text.Trim() != "" && txtNodeName.Text.Trim() != "" && Int32.TryParse(txtNodeID.Text, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.CurrentInfo, out intNodeID))
            {
                intNodeID = Int32.Parse(txtNodeID.Text, System.Globalization.NumberStyles.HexNumber);
                if ((intNodeID < iMaxId) && (intNodeID >= iMinId))
                {
                    intNodeType = System.Int32.Parse(NodeType_DropDownList.SelectedValue);
                    // This tests the last character as typed, so "0110" is rejected even when it
                    // lies inside the range.
                    if (txtNodeID.Text.Substring(txtNodeID.Text.Length - 1, 1) != "0") //DTS 644
                    {
                        // The caption is set to "Update" by gvNodes_SelectedIndexChanged and reset
                        // to "Add" after a successful save or a cancel. The two branches differ
                        // only in the fifth AddNode argument.
                        if (btnAdd.Text == "Add")
                        {
                            if (objBusinessLayer.AddNode(intNodeID, intMode, txtNodeName.Text, txtLocation.Text, false, txtBacnetID.Text, "0", Session["UserID"].ToString(), intNodeType))
                            {
                                boolStatus = true;
                            }
                            else
                            {
                                strErrorMsg = objBusinessLayer.ErrorMessage;
                            }

                        }
                        else if (btnAdd.Text == "Update")
                        {
                            boolStatus = objBusinessLayer.AddNode(intNodeID, intMode, txtNodeName.Text, txtLocation.Text, true, txtBacnetID.Text, "0", Session["UserID"].ToString(), intNodeType);
                            if (boolStatus == false) strErrorMsg = objBusinessLayer.ErrorMessage;
                        }
                    }
                    else
                    {
                        strErrorMsg = "Node ID should not end with 0"; //DTS 644
                    }
                }
                else
                {
                    strErrorMsg = "Node ID Should be Between 0101 to FFFE";
                }
            }
            else
            {
                strErrorMsg = "Invalid Node ID/Name.";
            }

            // On success the grid is rebound so the change shows, and the form goes back to add
            // mode with a freshly suggested ID.
            if (boolStatus)
            {
                objWPT_DisplayMessage.Message = "Successfully Updated.";
                objWPT_DisplayMessage.DisplayMessageBox();
                objWPT_DisplayMessage.Visible = false;

                btnAdd.Text = "Add";
                gvNodes.DataBind();

                txtNodeID.ReadOnly = false;
                GetNextNodeID();

            }
            else
            {
                objWPT_DisplayMessage.Message = "Failed to Update." + strErrorMsg;
                objWPT_DisplayMessage.DisplayError();
                objWPT_DisplayMessage.Visible = true;
            }

        }
        catch (System.Exception ex)
        {
            // Exception text is shown only when the session flag is "1". Otherwise a generic error
            // is shown.
            if (Session["ExceptionDisplayFlag"].ToString() == "1")
            {
                objWPT_DisplayMessage.Message = "Failed to Update." + "System Error." + ex.Message;
            }
            else
            {
                objWPT_DisplayMessage.Message = "Failed to Update." + "System Error.";
            }
            objWPT_DisplayMessage.DisplayError();
            objWPT_DisplayMessage.Visible = true;
        }
    }

    /// <summary>
    /// Suggests an ID from GetMaxNodeID, steps once past any value whose hex form ends in 0, and
    /// mirrors the result in decimal into the BACnet box.
    /// </summary>
    private void GetNextNodeID()
    {
        Int32 intNodeID = objBusinessLayer.GetMaxNodeID();
        txtLocation.Text = "";
        txtNodeName.Text = "";
        
        String sNodeID = "";
        // A result of 1 is treated as the empty case, and the suggestion then starts from
        // NodeStartID. For example, a start of 256 formats as "0100", ends in 0, and becomes 257,
        // "0101".
        if (intNodeID == 1)
        {
            intNodeID = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings["NodeStartID"].ToString());
            sNodeID = String.Format("{0:X4}", intNodeID);
            if (sNodeID.Substring(sNodeID.Length - 1, 1) == "0")
            {
                sNodeID = String.Format("{0:X4}", ++intNodeID);
            }
            txtNodeID.Text = sNodeID;
        }
        else
        {
            // For example, 416 formats as "01A0" and is bumped to 417, "01A1". Only one increment
            // happens, and X4 pads to at least four digits.
            sNodeID = String.Format("{0:X4}", intNodeID);
            if (sNodeID.Substring(sNodeID.Length - 1, 1) == "0")
            {
                sNodeID = String.Format("{0:X4}", ++intNodeID);
            }
            txtNodeID.Text = sNodeID;
        }
        //Bacnet id  Decemail value
        txtBacnetID.Text = intNodeID.ToString();
    }

    protected void gvNodes_RowDataBound(object sender, GridViewRowEventArgs e)
    {
            string sNodeID = "";
            if (Session["TempUnitF"].ToString() == "0")
            {
            }


            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The integer ID is shown as hex in the confirm text, so 421 appears as "01A5".
                sNodeID = String.Format("{0:X4}", DataBinder.Eval(e.Row.DataItem, "NodeID"));
                ImageButton btnDelete1 = (ImageButton)e.Row.FindControl("btnDelete");
                btnDelete1.Attributes.Add("onclick", "javascript:return confirm('This will delete the entire data associated to Node " + sNodeID + ". Are you sure you want to delete this record? ')");

                //Hide delete button if the login user is not Admin.
                if (Session["SecurityLevel"].ToString() != "9")
                {
                    // Only the button is hidden here, and gvNodes_RowCommand checks the security
                    // level again before deleting.
                    btnDelete1.Visible = false;
                }

                //Added to display Node Type 
                // IsDeadband is a bool, which X4 cannot format, so it renders as "True" or "False"
                // and the string compare works.
                string sIsDeadband = String.Format("{0:X4}", DataBinder.Eval(e.Row.DataItem, "IsDeadband"));
                if (sIsDeadband == "True")
                {
                    // Column 7 holds the type text that gvNodes_SelectedIndexChanged later maps
                    // back to a dropdown value.
                    e.Row.Cells[7].Text = "Deadband";
                }
                else
                {
                    e.Row.Cells[7].Text = "Conventional";
                }
            }
    }
    protected void gvNodes_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        Int32 intNodeID = 0;
        try
        {
            // A delete goes ahead only for security level "9", whatever the button's visibility.
            if ((e.CommandName == "DeleteNode") && (Session["SecurityLevel"].ToString() == "9"))
            {
                // CommandArgument is parsed as decimal, not hex. A non-numeric argument skips the
                // delete without any message.
                if (Int32.TryParse(e.CommandArgument.ToString(), out intNodeID))
                {
                    if (objDBComponents.DeleteNode(intNodeID))
                    {
                        // The grid is rebound only when DeleteNode reports success, and a false
                        // result shows no message.
                        gvNodes.DataBind();
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            if (Session["ExceptionDisplayFlag"].ToString() == "1")
            {
                objWPT_DisplayMessage.Message = "Failed to delete." + "System Error." + ex.Message;
            }
            else
            {
                objWPT_DisplayMessage.Message = "Failed to delete." + "System Error.";
            }
            objWPT_DisplayMessage.DisplayError();
            objWPT_DisplayMessage.Visible = true;
        }
    }
    protected void gvNodes_SelectedIndexChanged(object sender, EventArgs e)
    {
        GridView obj = (GridView)sender;
        // These indexes follow the grid's column order: name, location, BACnet ID, then the type
        // text written in gvNodes_RowDataBound.
        string sName = obj.SelectedRow.Cells[4].Text;
        string sLocation = obj.SelectedRow.Cells[5].Text;
        string sBacNodeId = obj.SelectedRow.Cells[6].Text;
        string sAppType = obj.SelectedRow.Cells[7].Text;

        Label lblNodeID = (Label)obj.SelectedRow.FindControl("lblNodeID");
        if (null != lblNodeID)
        {
            // The ID is taken from the row's label, which keeps the hex form, and is left
            // unchanged if the label is absent.
            txtNodeID.Text = lblNodeID.Text;
        }
        txtNodeName.Text = sName;
        // An empty GridView cell renders as "&nbsp;", which must not be copied into the text box.
        if (sLocation == "&nbsp;")
        {
            sLocation = "";
        }
        if (sBacNodeId == "&nbsp;")
        {
            sBacNodeId = "";
        }
        txtLocation.Text = sLocation;
        txtBacnetID.Text = sBacNodeId;
        btnAdd.Text = "Update";
        // The ID is locked because an update keeps the node's ID, and Cancel or a successful save
        // unlocks it.
        txtNodeID.ReadOnly = true;

        // Any type text other than these two leaves the dropdown on its current value.
        if (sAppType != "" && sAppType == "Deadband")
        {
            NodeType_DropDownList.SelectedValue = "1";
        }
        else if (sAppType != "" && sAppType == "Conventional")
        {
            NodeType_DropDownList.SelectedValue = "0";
        }

        objWPT_DisplayMessage.Visible = false;
        
    }
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // GetNextNodeID already clears the name and location boxes. Cancel unlocks the ID box and
        // leaves the dropdown as it was.
        txtNodeID.ReadOnly = false;
        // Clearing the name and location again after GetNextNodeID has no further effect.
        GetNextNodeID();
        txtNodeName.Text = "";
        txtLocation.Text = "";
        btnAdd.Text = "Add";
    }
    protected void gvNodes_RowCreated(object sender, GridViewRowEventArgs e)
    {
        
    }
}
