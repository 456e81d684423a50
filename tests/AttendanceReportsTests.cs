/*
 * Drives the attendance reports page over HTTP the way a browser would and checks its cascading
 * lists, date filtering and the parameters sent to the report server. Get fetches a fresh page.
 * Post rebuilds the form from the previous response's hidden fields, text boxes and selected
 * options, applies the test's changes and posts it, so each test passes the returned HTML into its
 * next call. Options, Disabled and Viewer read results back out of the HTML with regular
 * expressions, so they depend on the exact attribute order the page renders. All tests share one
 * static HttpClient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test uses the page as a person would, on the sample data of db/sample.sql: every post sends
/// the form back as the last response left it, with the picks and text that the test changes.
/// </summary>
public class AttendanceReportsTests
{
    /// <summary>
    /// The base address is the page itself, so Get and Post pass an empty relative URI.
    /// </summary>
    static readonly HttpClient Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/AttendanceReports.aspx") };
    /// <summary>
    /// Every control name the page posts carries this prefix. Post adds it to bare names such as
    /// "ListYear", and the regexes strip it by matching up to the last "$".
    /// </summary>
    const string Prefix = "ctl00$ContentPlaceHolder1$";

    static string Get()
    {
        return Http.GetStringAsync("").Result;
    }

    /// <summary>
    /// Posts the form of html back. A control named in changes gets those values instead of its
    /// current ones; target is the list whose change posts back, or "btnPrint" for the button.
    /// </summary>
    static string Post(string html, string target, params (string Name, string[] Values)[] changes)
    {
        List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
        // Matches only hidden inputs whose attributes come in type, name, id, value order. A
        // hidden field rendered any other way is left out of the post.
        foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
        {
            // __EVENTTARGET is added once below with the target, so the page's own blank value is
            // skipped here to avoid sending it twice.
            if (m.Groups[1].Value != "__EVENTTARGET")
            {
                form.Add(new KeyValuePair<string, string>(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)));
            }
        }
        // A list's change posts back with its full name, e.g.
        // "ctl00$ContentPlaceHolder1$ListYear". A button click leaves the target empty and sends
        // the button's name with its caption instead.
        form.Add(new KeyValuePair<string, string>("__EVENTTARGET", target == "btnPrint" ? "" : Prefix + target));
        if (target == "btnPrint")
        {
            form.Add(new KeyValuePair<string, string>(Prefix + "btnPrint", "Print"));
        }
        Dictionary<string, string[]> values = new Dictionary<string, string[]>();
        // A text box with no value attribute still matches, and the unmatched group gives "", so
        // the box is posted blank.
        foreach (Match m in Regex.Matches(html, "<input type=\"text\" name=\"[^\"]+\\$(\\w+)\"(?: value=\"([^\"]*)\")?"))
        {
            values[m.Groups[1].Value] = new[] { WebUtility.HtmlDecode(m.Groups[2].Value) };
        }
        foreach (string list in Regex.Matches(html, "<select name=\"[^\"]+\\$(\\w+)\"").Select(m => m.Groups[1].Value))
        {
            // Only selected options are resent. A list with nothing selected adds no fields.
            values[list] = Options(html, list, true);
        }
        foreach ((string Name, string[] Values) change in changes)
        {
            // A change replaces all of a control's values, so Pick() with no arguments clears a
            // list and Pick("") blanks a text box.
            values[change.Name] = change.Values;
        }
        foreach (KeyValuePair<string, string[]> control in values)
        {
            // A multi-select posts one pair per value, so LstddlSem with Pick("0", "1") becomes
            // two fields with the same name.
            form.AddRange(control.Value.Select(v => new KeyValuePair<string, string>(Prefix + control.Key, v)));
        }
        HttpResponseMessage response = Http.PostAsync("", new FormUrlEncodedContent(form)).Result;
        string body = response.Content.ReadAsStringAsync().Result;
        // The body is the failure message, so a server error page appears in the test output.
        Assert.True(response.IsSuccessStatusCode, body);
        return body;
    }

    static string Select(string html, string list)
    {
        // The lazy Singleline match returns the inner HTML of the first select whose name ends in
        // "$" plus list. A list that is absent gives "".
        return Regex.Match(html, "<select name=\"[^\"]+\\$" + list + "\"(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
    }

    static string[] Options(string html, string list, bool selectedOnly = false)
    {
        // Expects selected="selected" directly before value. Group 1 succeeds only for selected
        // options.
        return Regex.Matches(Select(html, list), "<option (selected=\"selected\" )?value=\"([^\"]*)\"")
            .Where(m => !selectedOnly || m.Groups[1].Success).Select(m => m.Groups[2].Value).ToArray();
    }

    static bool Disabled(string html, string list)
    {
        // Only the text before the first ">" is the select's own tag, so a disabled option inside
        // the list cannot make this true.
        return Select(html, list).Split('>')[0].Contains("disabled=\"disabled\"");
    }

    /// <summary>What the report viewer shows: each name it would send the report server, with its value.</summary>
    static Dictionary<string, string> Viewer(string html)
    {
        // Takes everything up to the first </div> after the viewer's id. With no report path the
        // viewer renders nothing inside, and the dictionary comes back empty.
        string viewer = Regex.Match(html, "id=\"ctl00_ContentPlaceHolder1_ReportViewer1\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value;
        return Regex.Matches(viewer, "<dt>(.*?)</dt><dd>(.*?)</dd>", RegexOptions.Singleline)
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
    }

    /// <summary>
    /// Returns its params array, so changes read as name/value tuples.
    /// </summary>
    static string[] Pick(params string[] values)
    {
        return values;
    }

    [Fact]
    public void OpeningThePage_ListsTheYearsWithAllAndTheFourReports()
    {
        string html = Get();
        Assert.Equal(new[] { "0", "2023", "2024" }, Options(html, "ListYear"));
        Assert.Equal(new[] { "1", "2", "3", "4" }, Options(html, "ddlReport"));
        // Only the report list has a default selection, and it is the first report.
        Assert.Equal(new[] { "1" }, Options(html, "ddlReport", true));
        Assert.Empty(Options(html, "LstddlUni"));
    }

    [Fact]
    public void PickingAtEachLevel_ListsTheNext_AndAChangeAboveRebuildsTheListsBelow()
    {
        string html = Post(Get(), "ListYear", ("ListYear", Pick("0")));
        Assert.Equal(new[] { "0", "1", "2" }, Options(html, "LstddlUni"));
        html = Post(html, "LstddlUni", ("LstddlUni", Pick("1")));
        Assert.Equal(new[] { "0", "2", "1" }, Options(html, "LstddlInst"));
        html = Post(html, "LstddlInst", ("LstddlInst", Pick("1")));
        Assert.Equal(new[] { "0", "1" }, Options(html, "LstddlStream"));
        html = Post(html, "LstddlStream", ("LstddlStream", Pick("1")));
        Assert.Equal(new[] { "0", "1", "2" }, Options(html, "LstddlSem"));
        html = Post(html, "LstddlSem", ("LstddlSem", Pick("1")));
        Assert.Equal(new[] { "0", "1", "5" }, Options(html, "LstddlClass"));
        html = Post(html, "LstddlClass", ("LstddlClass", Pick("1")));
        Assert.Equal(new[] { "0", "E01", "E02" }, Options(html, "LstddlEmp"));
        html = Post(html, "LstddlEmp", ("LstddlEmp", Pick("E02")));
        Assert.Equal(new[] { "0", "2" }, Options(html, "Lstddlsub"));

        // Changing the university after deeper picks reloads the institutes and empties every list
        // below. The stream list is also disabled because no institute is picked yet.
        html = Post(html, "LstddlUni", ("LstddlUni", Pick("2")));
        Assert.Equal(new[] { "0", "3" }, Options(html, "LstddlInst"));
        foreach (string list in new[] { "LstddlStream", "LstddlSem", "LstddlClass", "LstddlEmp", "Lstddlsub" })
        {
            Assert.Empty(Options(html, list));
        }
        Assert.True(Disabled(html, "LstddlStream"));
    }

    [Fact]
    public void DateRange_DropsTheItemsWithNoAttendanceInIt()
    {
        // Dates are typed day-month-year, optionally with a time. A blank box applies only the
        // other end of the range.
        string html = Post(Get(), "ListYear", ("ListYear", Pick("0")), ("txtFromDate", Pick("01-06-2024 10:30")), ("txttodate", Pick("")));
        Assert.Equal(new[] { "0", "1" }, Options(html, "LstddlUni"));
        html = Post(html, "LstddlUni", ("LstddlUni", Pick("0")), ("txtFromDate", Pick("")), ("txttodate", Pick("31-03-2024")));
        Assert.Equal(new[] { "0", "1" }, Options(html, "LstddlInst"));
    }

    [Fact]
    public void DateInAnotherLayout_IsShownAsAnAlert_AndAnotherUsersRangeIsNotUsed()
    {
        // This post sets a to-date. The next post starts from a fresh Get, so a leaked range would
        // shrink the university list the way the date-range test does.
        Post(Get(), "ListYear", ("ListYear", Pick("0")), ("txttodate", Pick("31-03-2024")));
        string html = Post(Get(), "ListYear", ("ListYear", Pick("0")), ("txtFromDate", Pick("2024-06-01")));
        // A year-first date is reported through a JavaScript alert, and the lists are built as if
        // no from-date had been given.
        Assert.Matches("alert\\(\"[^\"]+\" \\);", html);
        Assert.Equal(new[] { "0", "1", "2" }, Options(html, "LstddlUni"));
    }

    [Fact]
    public void Print_SendsTheReportPathAndTheEightParametersFromThePicks()
    {
        string html = Post(Get(), "ListYear", ("ListYear", Pick("0")), ("txtFromDate", Pick("01-01-2024 08:00")));
        html = Post(html, "LstddlUni", ("LstddlUni", Pick("1")));
        html = Post(html, "LstddlInst", ("LstddlInst", Pick("1")));
        html = Post(html, "LstddlStream", ("LstddlStream", Pick("1")));
        html = Post(html, "LstddlSem", ("LstddlSem", Pick("0", "1")));
        html = Post(html, "LstddlClass", ("LstddlClass", Pick("0")));
        html = Post(html, "LstddlEmp", ("LstddlEmp", Pick("E01")));
        html = Post(html, "Lstddlsub", ("Lstddlsub", Pick("0")));
        string[] reports = { "EmployeeWiseAttendanceReport", "SubjectwiseAttendanceReport", "DailyAttendanceSummaryy", "AttendanceSummaryReportPeriodwise" };
        for (int type = 1; type <= 4; type++)
        {
            // Each report type is picked before printing. Only the report path changes between
            // types.
            html = Post(html, "ddlReport", ("ddlReport", Pick(type.ToString())));
            Dictionary<string, string> viewer = Viewer(Post(html, "btnPrint"));
            // The from-date is sent as year-month-day and the unset to-date as 1900-01-01. Each
            // "0" pick expands into every id at that level, e.g. semesters "0","1" become "1,2".
            Assert.Equal(new Dictionary<string, string>
            {
                { "ReportServerUrl", "http://localhost/ReportServer" },
                { "ReportPath", "/WelbeNiaReports/" + reports[type - 1] },
                { "UserName", "reports" },
                { "AcademicYearCSV", "2023,2024" },
                { "StreamIDCSV", "1" },
                { "SemesterIDCSV", "1,2" },
                { "Fdate", "2024-01-01" },
                { "Tdate", "1900-01-01" },
                { "SubjectIDCSV", "5,1" },
                { "EmpcodeCSV", "E01" },
                { "ClassID", "1,5,2" },
            }, viewer);
        }
    }

    [Fact]
    public void ChangingTheReportType_EmptiesTheViewer()
    {
        // Printing straight from a fresh page sends the year picked in that same post.
        string html = Post(Get(), "btnPrint", ("ListYear", Pick("2023")));
        Assert.Equal("2023", Viewer(html)["AcademicYearCSV"]);
        html = Post(html, "ddlReport", ("ddlReport", Pick("2")));
        // Changing the report type resets the viewer, so nothing shows until Print is pressed
        // again.
        Assert.Empty(Viewer(html));
    }

    [Fact]
    public void ALevelThatComesBackEmpty_ClearsAndDisablesTheListsBelow_AndPrintSendsEmptyFilters()
    {
        string html = Post(Get(), "ListYear", ("ListYear", Pick("0")));
        html = Post(html, "LstddlUni", ("LstddlUni", Pick("0")));
        // This year and from-date leave no universities. That level and each level below are
        // emptied and disabled.
        html = Post(html, "ListYear", ("ListYear", Pick("2023")), ("txtFromDate", Pick("01-08-2024")));
        Assert.Empty(Options(html, "LstddlUni"));
        Assert.Empty(Options(html, "LstddlInst"));
        Assert.True(Disabled(html, "LstddlUni"));
        Assert.True(Disabled(html, "LstddlInst"));

        // With the year list cleared and the date blanked, empty filters go as "" and the missing
        // from-date as 1900-01-01.
        Dictionary<string, string> viewer = Viewer(Post(html, "btnPrint", ("ListYear", Pick()), ("txtFromDate", Pick(""))));
        Assert.Equal("", viewer["AcademicYearCSV"]);
        Assert.Equal("", viewer["ClassID"]);
        Assert.Equal("1900-01-01", viewer["Fdate"]);
    }
}
