/*
 * Drives the node page end to end over HTTP. Each test signs in through the stub login page, then
 * replays WebForms postbacks: it scrapes the last response's hidden and text inputs and posts them
 * back with overrides. The HTML kept in strPage supplies the next post's fields and is also what
 * the assertions inspect. Each helper therefore works on the page left by the call before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

// Drives src/Default.aspx on the site that run.sh serves, as a browser does. One class, so the tests run one at a time.
public class NodePageTests
{
    /// <summary>
    /// The cookie container carries the session started by SignIn into every later request. xUnit
    /// builds a new instance for each test, so each test starts with no cookies.
    /// </summary>
    private HttpClient objClient = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080/") };
    private String strPage = "";

    private void SignIn(String strSecurityLevel)
    {
        strPage = objClient.GetStringAsync("stubs/Login.aspx?UserID=tester&ExceptionDisplayFlag=1&SecurityLevel=" + strSecurityLevel).Result;
    }

    private static String Attribute(String strTag, String strName)
    {
        // Takes the first quoted value of that attribute and HTML-decodes it; a missing attribute
        // gives an empty string.
        return WebUtility.HtmlDecode(Regex.Match(strTag, " " + strName + "=\"([^\"]*)\"").Groups[1].Value);
    }

    // Posts the form back with its hidden and text fields, the selected node type, and the given name/value pairs.
    private void Post(params String[] arrFields)
    {
        Dictionary<String, String> objFields = new Dictionary<String, String>();
        foreach (Match objInput in Regex.Matches(strPage, "<input type=\"(?:hidden|text)\"[^>]*>"))
        {
            objFields[Attribute(objInput.Value, "name")] = Attribute(objInput.Value, "value");
        }
        // Takes the first option marked selected, matching a single digit only; when none is
        // marked, type 0 is sent.
        Match objSelected = Regex.Match(strPage, "selected=\"selected\" value=\"(\\d)\"");
        objFields["node$NodeType_DropDownList"] = objSelected.Success ? objSelected.Groups[1].Value : "0";
        for (Int32 i = 0; i < arrFields.Length; i += 2)
        {
            // Bare control names get the node$ prefix. Names that already hold a $ or start with
            // an underscore, such as __EVENTTARGET, are sent as given. Each override replaces any
            // scraped value of the same name.
            objFields[(arrFields[i].Contains("$") || arrFields[i].StartsWith("_") ? "" : "node$") + arrFields[i]] = arrFields[i + 1];
        }
        HttpResponseMessage objResponse = objClient.PostAsync("src/Default.aspx", new FormUrlEncodedContent(objFields)).Result;
        strPage = objResponse.Content.ReadAsStringAsync().Result;
        Assert.Equal(HttpStatusCode.OK, objResponse.StatusCode);
    }

    private void Add(String strNodeID, String strName, String strNodeType)
    {
        Post("txtNodeID", strNodeID, "txtNodeName", strName, "NodeType_DropDownList", strNodeType, "btnAdd", "Add");
    }

    private void Select(String strNodeID)
    {
        // Mimics the grid's select link: the row index comes from the lblNodeID_ element whose
        // text is that ID. If 0301 shows in lblNodeID_2, the argument is Select$2.
        Post("__EVENTTARGET", "node$gvNodes", "__EVENTARGUMENT", "Select$" + Regex.Match(strPage, "lblNodeID_(\\d+)\">" + strNodeID + "<").Groups[1].Value);
    }

    private String Input(String strID)
    {
        return Regex.Match(strPage, "<input [^>]*name=\"node\\$" + strID + "\"[^>]*>").Value;
    }

    private String Value(String strID)
    {
        return Attribute(Input(strID), "value");
    }

    // The grid row of that hex ID, or null.
    private String Row(String strNodeID)
    {
        return strPage.Split("<tr>").FirstOrDefault(strRow => strRow.Contains(">" + strNodeID + "</span>"));
    }

    // Clicks the first delete button in the given part of the page.
    private void Delete(String strRow)
    {
        String strButton = Attribute(Regex.Match(strRow, "<input type=\"image\"[^>]*>").Value, "name");
        // An image button's click arrives as name.x and name.y coordinate fields, so any
        // coordinates trigger it.
        Post(strButton + ".x", "1", strButton + ".y", "1");
    }

    [Fact]
    public void OpeningThePageProposesTheNextFreeID()
    {
        SignIn("9");
        // Deletes rows until no delete button remains, capped at 100 passes; the next sign-in
        // loads the emptied page.
        for (Int32 i = 0; i < 100 && strPage.Contains("btnDelete"); i++)
        {
            Delete(strPage);
        }
        SignIn("9");
        // With no nodes, the page proposes 0101, whose hex value gives BacnetID 257.
        Assert.Equal("0101", Value("txtNodeID"));
        Assert.Equal("257", Value("txtBacnetID"));

        Add("010F", "Last", "0");
        SignIn("9");
        // After 010F, the next ID skips 0110 because it ends in 0, and proposes 0111, which is
        // BacnetID 273 (0x111).
        Assert.Equal("0111", Value("txtNodeID"));
        Assert.Equal("273", Value("txtBacnetID"));
    }

    [Fact]
    public void AddingShowsNodesWithTheirTypesAndRefusesBadOnes()
    {
        SignIn("9");
        Add("0201", "Boiler", "0");
        Add("0202", "Chiller", "1");
        Assert.Contains(">Boiler</td>", Row("0201"));
        Assert.Contains(">Conventional</td>", Row("0201"));
        Assert.Contains(">Chiller</td>", Row("0202"));
        Assert.Contains(">Deadband</td>", Row("0202"));

        Add("0210", "Ends in 0", "0");
        Assert.Contains("Failed to Update.Node ID should not end with 0", strPage);
        Add("00FF", "Too low", "0");
        Assert.Contains("Failed to Update.Node ID Should be Between 0101 to FFFE", strPage);
        Add("0203", "", "0");
        Assert.Contains("Failed to Update.Invalid Node ID/Name.", strPage);
        Add("0201", "Again", "0");
        Assert.Contains("Failed to Update.Node ID already exists.", strPage);
        Assert.Contains(">Boiler</td>", Row("0201"));
    }

    [Fact]
    public void SelectingARowFillsTheFormAndUpdateSavesIt()
    {
        SignIn("9");
        Add("0301", "Fan", "0");
        Select("0301");
        Assert.Equal("0301", Value("txtNodeID"));
        // Selecting a row switches the form to update mode: the ID field becomes read-only and the
        // button reads Update.
        Assert.Contains("readonly", Input("txtNodeID"));
        Assert.Equal("Fan", Value("txtNodeName"));
        Assert.Equal("Update", Value("btnAdd"));

        Post("txtNodeName", "Fan 2", "NodeType_DropDownList", "1", "btnAdd", "Update");
        Assert.Contains(">Fan 2</td>", Row("0301"));
        Assert.Contains(">Deadband</td>", Row("0301"));
        Assert.Equal("Add", Value("btnAdd"));
        Assert.DoesNotContain("readonly", Input("txtNodeID"));
    }

    [Fact]
    public void OnlyAnAdministratorDeletes()
    {
        SignIn("9");
        Add("0401", "Valve", "0");
        Add("0402", "Damper", "0");
        // Checks the row's delete confirmation text, then presses only that row's button.
        Assert.Contains("delete the entire data associated to Node 0401.", Row("0401"));
        Delete(Row("0401"));
        Assert.Null(Row("0401"));
        Assert.NotNull(Row("0402"));

        SignIn("1");
        Assert.NotNull(Row("0402"));
        Assert.DoesNotContain("btnDelete", strPage);
    }

    [Fact]
    public void CancelReturnsToAddModeWithAFreshID()
    {
        SignIn("9");
        Add("0501", "Sensor", "0");
        Select("0501");
        Post("btnCancel", "Cancel");
        Assert.Equal("Add", Value("btnAdd"));
        Assert.Equal("", Value("txtNodeName"));
        String strProposed = Value("txtNodeID");
        SignIn("9");
        // Cancel proposes the same ID that a fresh sign-in would.
        Assert.Equal(Value("txtNodeID"), strProposed);
    }
}
