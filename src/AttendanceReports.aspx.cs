/*
 * Drives an attendance report page: the user picks academic years, universities, institutes,
 * streams, semesters, classes, employees and subjects in multi-select lists, then prints one of
 * the server reports listed in ddlReport. Each list is filled by the same stored procedure, chosen
 * by its @Flag value and usually filtered by the parent list's selections and the two date boxes.
 * Changing a list rebinds only the lists below it, because each Bind method calls the next in a
 * fixed chain from university down to subject. Getdate turns the date boxes into FromDate and
 * ToDate before each query and before the report runs. In each list the value "0" is an inserted
 * ALL item, and a selection that includes it expands to every value in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using MyClassLibrary;
using System.Net.NetworkInformation;
using Microsoft.Reporting.WebForms;
using System.Globalization;
using System.Configuration;


    public partial class AttendanceReports : System.Web.UI.Page
    {
        /// <summary>
        /// A new connection is built for each page instance from the conCampus connection string,
        /// and every query on the page passes it to SqlHelper. If that connection string is
        /// missing, the indexer returns null and ToString throws while the page object is being
        /// constructed.
        /// </summary>
        SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["conCampus"].ToString());
        clsGeneralInformation oClsGeneral = new clsGeneralInformation();
        Commom objComm = new Commom();
        /// <summary>
        /// FromDate and ToDate belong to this request. Getdate fills them just before each query or
        /// report that reads them.
        /// </summary>
        public string FromDate;
        public string ToDate;
        /// <summary>
        /// The first request fills only the year and report lists. The lower lists get their items
        /// when a year change sets off the Bind chain.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                SelectYear();
                Selectreport();
                // After DataBind the first report returned by the query is selected, so the Print
                // button has a report even if the user never touches ddlReport.
                ddlReport.SelectedIndex = 0;
                ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(),
                                                 "chosenJS();", true);
                ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(),
                                    "SelectDesignSearch(); setCalenderDateTime();", true);
            }
           
            // These registrations run on every request, postbacks included, so that chosenJS and
            // the date script are set up again after each round trip. Each call uses a fresh Guid
            // key, so no registration replaces another.
            ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(),
                                                "chosenJS();", true);
            ScriptManager.RegisterStartupScript(Page, GetType(), Guid.NewGuid().ToString(),
                                           "SelectDesignSearch(); setCalenderDateTime(); ", true);
        }
        /// <summary>
        /// Reads the selections, turns each list into a comma-separated value string, points
        /// ReportViewer1 at the chosen server report and passes those strings with the two dates as
        /// report parameters. University and institute selections only shape the lower lists and
        /// are not sent to the report.
        /// </summary>
        protected void btnPrint_Click(object sender, EventArgs e)
        {
            // Getdate has to run first because FromDate and ToDate start out null on each request
            // and are only filled here.
            Getdate();
            // Selected values are joined in list order. If the user picks two year items whose
            // values are A and B, the result is "A,B". If nothing is selected, Join returns "",
            // Split gives one empty element, no zero is found, and the empty string is sent as is.
            string AcademicCSV = string.Join(",", ListYear.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
            string[] AcademicArray = AcademicCSV.Split(',');
            // A selected "0" is the ALL item. Any selection that includes it is replaced by every
            // value in the list, and the other picks are ignored.
            bool containsZero = AcademicArray.Any(number => number.Trim() == "0");
            if (containsZero)
            {
                AcademicCSV = string.Join(",", ListYear.Items.Cast<ListItem>().Select(i => i.Value));
            }
            // With ALL expanded the string is "0,A,B,…". Dropping the first two characters leaves
            // "A,B,…". A list holding only the ALL item gives "0", which has no comma after it and
            // stays "0".
            if (AcademicCSV.StartsWith("0,"))
            {
                AcademicCSV = AcademicCSV.Substring(2);
            }


            // Stream, semester, subject, class and employee selections go through the same three
            // steps: join the selected values, expand to all values if "0" is among them, and drop
            // the leading "0,".
            string StreamCSV = string.Join(",", LstddlStream.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
            string[] StreamArray = StreamCSV.Split(',');
            bool streamContainsZero = StreamArray.Any(number => number.Trim() == "0");
            if (streamContainsZero)
            {
                StreamCSV = string.Join(",", LstddlStream.Items.Cast<ListItem>().Select(i => i.Value));
            }
            if (StreamCSV.StartsWith("0,"))
            {
                StreamCSV = StreamCSV.Substring(2);
            }

            string SemCSV = string.Join(",", LstddlSem.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
            string[] SemArray = SemCSV.Split(',');
            bool semContainsZero = SemArray.Any(number => number.Trim() == "0");
            if (semContainsZero)
            {
                SemCSV = string.Join(",", LstddlSem.Items.Cast<ListItem>().Select(i => i.Value));
            }
            if (SemCSV.StartsWith("0,"))
            {
                SemCSV = SemCSV.Substring(2);
            }

            string SubCSV = string.Join(",", Lstddlsub.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
            string[] SubArray = SubCSV.Split(',');
            bool subContainsZero = SubArray.Any(number => number.Trim() == "0");
            if (subContainsZero)
            {
                SubCSV = string.Join(",", Lstddlsub.Items.Cast<ListItem>().Select(i => i.Value));
            }
            if (SubCSV.StartsWith("0,"))
            {
                SubCSV = SubCSV.Substring(2);
            }

            string ClassCSV = string.Join(",", LstddlClass.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
            string[] ClassArray = ClassCSV.Split(',');
            bool classContainsZero = ClassArray.Any(number => number.Trim() == "0");
            if (classContainsZero)
            {
                ClassCSV = string.Join(",", LstddlClass.Items.Cast<ListItem>().Select(i => i.Value));
            }
            if (ClassCSV.StartsWith("0,"))
            {
                ClassCSV = ClassCSV.Substring(2);
            }
            // The employee list takes its values from the Empcode column, so this string carries
            // employee codes rather than row ids.
            string EmpCSV = string.Join(",", LstddlEmp.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
            string[] EmpArray = EmpCSV.Split(',');
            bool empContainsZero = EmpArray.Any(number => number.Trim() == "0");
            if (empContainsZero)
            {
                EmpCSV = string.Join(",", LstddlEmp.Items.Cast<ListItem>().Select(i => i.Value));
            }
            if (EmpCSV.StartsWith("0,"))
            {
                EmpCSV = EmpCSV.Substring(2);
            }
 
            // All eight slots must be filled before SetParameters. The order of the slots does not
            // matter, but each name has to match a parameter defined in the server report.
            ReportParameter[] parameter = new ReportParameter[8];


          // EmployeeWise
            if (ddlReport.SelectedValue == "1")
            {
                // Reset clears the previous report's state and parameters before the URL,
                // credentials and path are set again for the newly chosen report.
                ReportViewer1.Reset();
                // The server address comes from the ReportServerAddress app setting. A missing key
                // makes ToString throw, and a value that is not an absolute URI makes the Uri
                // constructor throw. Nothing in this method catches either exception.
                ReportViewer1.ServerReport.ReportServerUrl = new Uri(System.Configuration.ConfigurationManager.AppSettings["ReportServerAddress"].ToString());
                // The credentials object is built from the report-server user name and password
                // settings, with an empty string as the third argument.
                this.ReportViewer1.ServerReport.ReportServerCredentials = new CustomReportCredentials(ConfigurationManager.AppSettings["ReportServerUserName"].ToString(), ConfigurationManager.AppSettings["ReportServerPassword"].ToString(), "");
                // The path is the WelbeNiaReports folder setting joined directly to the report
                // name, so that setting has to end with the folder separator.
                ReportViewer1.ServerReport.ReportPath = System.Configuration.ConfigurationManager.AppSettings["WelbeNiaReports"].ToString()+ "EmployeeWiseAttendanceReport";
            }

          // Subjectwise
            else if (ddlReport.SelectedValue == "2")
            {
                // Report value 2 uses the same server, credentials and folder as value 1. Only the
                // report name on the path is different.
                ReportViewer1.Reset();
                ReportViewer1.ServerReport.ReportServerUrl = new Uri(System.Configuration.ConfigurationManager.AppSettings["ReportServerAddress"].ToString());
                this.ReportViewer1.ServerReport.ReportServerCredentials = new CustomReportCredentials(ConfigurationManager.AppSettings["ReportServerUserName"].ToString(), ConfigurationManager.AppSettings["ReportServerPassword"].ToString(), "");
                ReportViewer1.ServerReport.ReportPath = System.Configuration.ConfigurationManager.AppSettings["WelbeNiaReports"].ToString()+ "SubjectwiseAttendanceReport";
            }
         // DailyAttendanceSummary
            else if (ddlReport.SelectedValue == "3")
            {
                // Report value 3 follows the same setup. The report name string must match the
                // server's report name exactly, spelling included.
                ReportViewer1.Reset();
                ReportViewer1.ServerReport.ReportServerUrl = new Uri(System.Configuration.ConfigurationManager.AppSettings["ReportServerAddress"].ToString());
                this.ReportViewer1.ServerReport.ReportServerCredentials = new CustomReportCredentials(ConfigurationManager.AppSettings["ReportServerUserName"].ToString(), ConfigurationManager.AppSettings["ReportServerPassword"].ToString(), "");
                ReportViewer1.ServerReport.ReportPath = System.Configuration.ConfigurationManager.AppSettings["WelbeNiaReports"].ToString()+ "DailyAttendanceSummaryy";
            }
          // AttendanceSummaryReportPeriodwise
            else if (ddlReport.SelectedValue == "4")
            {
                // Report value 4 follows the same setup. ddlReport takes its values from the ID
                // column of Selectreport's query, and only the values 1 to 4 have a branch here.
                ReportViewer1.Reset();
                ReportViewer1.ServerReport.ReportServerUrl = new Uri(System.Configuration.ConfigurationManager.AppSettings["ReportServerAddress"].ToString());
                this.ReportViewer1.ServerReport.ReportServerCredentials = new CustomReportCredentials(ConfigurationManager.AppSettings["ReportServerUserName"].ToString(), ConfigurationManager.AppSettings["ReportServerPassword"].ToString(), "");
                ReportViewer1.ServerReport.ReportPath = System.Configuration.ConfigurationManager.AppSettings["WelbeNiaReports"].ToString()+ "AttendanceSummaryReportPeriodwise";

            }

            // For a ddlReport value outside 1 to 4, no branch above runs and these parameters go
            // to whatever report the viewer already holds.
            parameter[0] = new ReportParameter("AcademicYearCSV", AcademicCSV);
            parameter[1] = new ReportParameter("StreamIDCSV", StreamCSV);
            parameter[2] = new ReportParameter("SemesterIDCSV", SemCSV);
            parameter[3] = new ReportParameter("Fdate", FromDate);
            parameter[4] = new ReportParameter("Tdate", ToDate);
            parameter[5] = new ReportParameter("SubjectIDCSV", SubCSV);
            parameter[6] = new ReportParameter("EmpcodeCSV", EmpCSV);
            // The parameter is named ClassID but receives the full class CSV, which may contain
            // several ids.
            parameter[7] = new ReportParameter("ClassID", ClassCSV);
            this.ReportViewer1.ServerReport.SetParameters(parameter);
            // Refresh makes the viewer request the report again with the parameters that were just
            // set.
            this.ReportViewer1.ServerReport.Refresh();
        }
        /// <summary>
        /// Converts the two date boxes from dd-MM-yyyy into yyyy-MM-dd strings in FromDate and
        /// ToDate. An empty box gives the fixed fallback date in the code. If parsing fails, an
        /// alert is registered and the field that failed keeps its earlier value, which is null if
        /// nothing has set it yet in this request.
        /// </summary>
        protected void Getdate()
        {
            try
            {
                // Only the part before the first space is parsed, so a time after the date is
                // ignored. A box starting with a space leaves an empty first part, ParseExact
                // throws, and the catch block handles it.
                string fdate = txtFromDate.Text.Split(' ')[0];
                // ParseExact with dd-MM-yyyy needs two-digit day and month and a four-digit year
                // separated by hyphens. Anything else throws FormatException. The emptiness test
                // uses the full text, not the split part.
                FromDate = string.IsNullOrEmpty(txtFromDate.Text) ? "1900-01-01" : DateTime.ParseExact(fdate, "dd-MM-yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                string tdate = txttodate.Text.Split(' ')[0];
                ToDate = string.IsNullOrEmpty(txttodate.Text) ? "1900-01-01" : DateTime.ParseExact(tdate, "dd-MM-yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            }
            catch (Exception ex)
            {
                // The message is encoded as a quoted JavaScript string literal, so quotes or line
                // breaks in it cannot break the alert call. The fixed key "script" means that
                // within one request only the first registration under it takes effect.
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Fills ddlReport from the procedure's SelectReport rows, showing the Names column and
        /// using the ID column as the value that btnPrint_Click compares against 1 to 4.
        /// </summary>
        public void Selectreport()
        {
            try
            {
                SqlParameter[] prm = new SqlParameter[1];
                prm[0] = new SqlParameter("@Flag", "SelectReport");
                // Unlike the other calls, this one names the procedure through the WelbeNia
                // database. It does not depend on the connection's default database.
                DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "WelbeNia..AllAttendanceReportsProcedure", prm).Tables[0];
                // Only the first table of the returned dataset is used. An empty result leaves
                // ddlReport with no items, and setting SelectedIndex to 0 in Page_Load then refers
                // to no item.
                ddlReport.DataSource = dt;
                ddlReport.DataTextField = "Names";
                ddlReport.DataValueField = "ID";
                ddlReport.DataBind();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Deselects every list, empties both date boxes and clears the report viewer. Items stay
        /// in the lists. Errors are rethrown to the caller.
        /// </summary>
        protected void ClearControl()
        {
            try
            {
                // A SelectedIndex of -1 clears the selection in all these ListBox controls, which
                // are multi-select, without removing any item.
                ListYear.SelectedIndex = -1;
                LstddlUni.SelectedIndex = -1;
                LstddlStream.SelectedIndex = -1;
                LstddlSem.SelectedIndex = -1;
                LstddlInst.SelectedIndex = -1;
                LstddlClass.SelectedIndex = -1;
                Lstddlsub.SelectedIndex = -1;
                LstddlEmp.SelectedIndex = -1;
                txtFromDate.Text = "";
                txttodate.Text = "";
                // Refresh runs before Reset, so Reset is the last step and leaves the viewer with
                // no report loaded.
                ReportViewer1.ServerReport.Refresh();
                ReportViewer1.Reset();
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Fills the year list with the same query as SelectYear. Unlike SelectYear, it adds the
        /// ALL item only when rows come back, and it then starts the whole cascade through
        /// BindUniversity. Exceptions go to the caller.
        /// </summary>
        protected void BindYear()
        {
            try
            {
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@Flag", "SelectAcadamicYear");
                DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "AllAttendanceReportsProcedure", param).Tables[0];
                ListYear.DataSource = dt;
                ListYear.DataTextField = "AcademicYear1";
                ListYear.DataValueField = "AcademicYear";
                ListYear.DataBind();
                if (dt.Rows.Count > 0)
                {
                    // The ALL item is inserted after DataBind so it stays first and is not lost
                    // when the list is bound.
                    ListYear.Items.Insert(0, new ListItem("ALL", "0"));
                    ListYear.Enabled = true;
                    BindUniversity();
                }
                else
                {
                    // With no years the list is emptied, and BindUniversity then finds no selected
                    // value and disables the lists below it in turn.
                    ListYear.Items.Clear();
                    BindUniversity();
                }
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// First link in the cascade. It fills the university list when a year is selected, then
        /// always calls BindInstitute so the lower lists follow the new state. Exceptions are
        /// rethrown, and ListYear_SelectedIndexChanged turns them into an alert.
        /// </summary>
        protected void BindUniversity()
        {

            try
            {
                // SelectedValue is the value of the first selected item, or "" when none is
                // selected. So this test means at least one item with a non-empty value is
                // selected.
                if ((ListYear.SelectedValue != null) && (!string.IsNullOrEmpty(ListYear.SelectedValue)))
                {
                    // The dates are read again because they may have changed since the last
                    // postback, and the university query filters on them.
                    Getdate();
                    // The query gets only the flag and the two dates. The year selection only
                    // decides whether the query runs and is not sent as a filter.
                    SqlParameter[] param = {
                                             new SqlParameter("@Flag","SelectUniversity"),
                                             new SqlParameter("@Fdate", FromDate),
                                             new SqlParameter("@Tdate",ToDate),
                                            };
                    DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "AllAttendanceReportsProcedure", param).Tables[0];
                    LstddlUni.DataSource = dt;
                    LstddlUni.DataTextField = "UniversityName";
                    LstddlUni.DataValueField = "UniversityId";
                    LstddlUni.DataBind();
                    if (dt.Rows.Count > 0)
                    {
                        LstddlUni.Items.Insert(0, new ListItem("ALL", "0"));
                        LstddlUni.Enabled = true;
                        // After the university list is filled, the year list's chosen dropdown is
                        // opened again through its rendered client id. Renaming the control or its
                        // content placeholder breaks this selector, though no error is shown.
                        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), System.Guid.NewGuid().ToString(), "$('#ctl00_ContentPlaceHolder1_ListYear').trigger('chosen:open');", true);
                    }
                    else
                    {
                        LstddlUni.Items.Clear();
                        LstddlUni.Enabled = false;
                    }
                }
                else
                {
                    // With no year selected the university list is emptied and disabled, and the
                    // next call passes that empty state down the chain.
                    LstddlUni.Items.Clear();
                    LstddlUni.Enabled = false;
                }

                // This call sits outside the if/else, so the institute level is refreshed whatever
                // the university level ended up as.
                BindInstitute();

            }
            catch (Exception)
            {

                // Unlike the lower Bind methods, this one rethrows, so a failed university query
                // skips the rest of the chain for this request.
                throw;
            }
        }
        /// <summary>
        /// Second link in the cascade. It expands the university selection, loads institutes for
        /// those universities within the date range, then calls BindStream. Errors are shown as an
        /// alert here and are not rethrown, so a failure stops the chain at this level.
        /// </summary>
        protected void BindInstitute()
        {
          
            try
            {
                if ((LstddlUni.SelectedValue != null) && (!string.IsNullOrEmpty(LstddlUni.SelectedValue)))
                {


                    // The university selection is expanded with the same ALL rule as in
                    // btnPrint_Click before it is sent as @UniversityIdCSV.
                    string selectedValues = string.Join(",", LstddlUni.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                    string[] selectedArray = selectedValues.Split(',');
                    bool containsZero = selectedArray.Any(number => number.Trim() == "0");
                    if (containsZero)
                    {
                        selectedValues = string.Join(",", LstddlUni.Items.Cast<ListItem>().Select(i => i.Value));
                    }
                    if (selectedValues.StartsWith("0,"))
                    {
                        selectedValues = selectedValues.Substring(2);
                    }


                    // Once SelectedValue is non-empty, the joined string has at least that value,
                    // so this branch runs in every case that reaches it.
                    if (selectedValues.Length > 0 && !string.IsNullOrEmpty(selectedValues))
                    {
                        Getdate();
                        List<SqlParameter> param = new List<SqlParameter>();
                        param.Add(new SqlParameter("@Flag", "SelectInstitute"));
                        param.Add(new SqlParameter("@UniversityIdCSV", selectedValues));
                        param.Add(new SqlParameter("@Fdate", FromDate));
                        param.Add(new SqlParameter("@Tdate", ToDate));
                        DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "AllAttendanceReportsProcedure", param.ToArray()).Tables[0];
                        LstddlInst.DataSource = dt;
                        LstddlInst.DataTextField = "InstAlias";
                        LstddlInst.DataValueField = "InstituteId";
                        LstddlInst.DataBind();
                        if (dt.Rows.Count > 0)
                        {
                            LstddlInst.Items.Insert(0, new ListItem("ALL", "0"));
                            LstddlInst.Enabled = true;
                            // The university dropdown is reopened so the user can go on changing
                            // it after the postback.
                            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), System.Guid.NewGuid().ToString(), "$('#ctl00_ContentPlaceHolder1_LstddlUni').trigger('chosen:open');", true);
                        }
                        else
                        {
                            LstddlInst.Items.Clear();
                            LstddlInst.Enabled = false;
                        }
                    }
                    else
                    {
                        LstddlInst.Items.Clear();
                        LstddlInst.Enabled = false;
                    }
                }
                else
                {
                    LstddlInst.Items.Clear();
                    LstddlInst.Enabled = false;
                }
                // BindStream runs even when the institute list was just cleared. It then finds no
                // selection and clears the streams in turn.
                BindStream();
            }
            catch (Exception ex)
            {
                // An exception in the query or the binding skips BindStream, so the lists below
                // keep their earlier items.
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Third link in the cascade. It loads streams for the selected institutes and dates, then
        /// calls BindSemester.
        /// </summary>
        protected void BindStream()
        {
            try
            {
                if ((LstddlInst.SelectedValue != null) && (!string.IsNullOrEmpty(LstddlInst.SelectedValue)))
                {

                    string selectedValues = string.Join(",", LstddlInst.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                    string[] selectedArray = selectedValues.Split(',');
                    bool containsZero = selectedArray.Any(number => number.Trim() == "0");
                    if (containsZero)
                    {
                        selectedValues = string.Join(",", LstddlInst.Items.Cast<ListItem>().Select(i => i.Value));
                    }
                    if (selectedValues.StartsWith("0,"))
                    {
                        selectedValues = selectedValues.Substring(2);
                    }
                    // An expanded or joined selection is never empty here, because the outer test
                    // already requires one non-empty selected value.
                    if (selectedValues.Length > 0)
                    {
                        Getdate();
                        List<SqlParameter> param = new List<SqlParameter>();
                        param.Add(new SqlParameter("@Flag", "SelectStream"));
                        param.Add(new SqlParameter("@InstituteIdCSV", selectedValues));
                        param.Add(new SqlParameter("@Fdate", FromDate));
                        param.Add(new SqlParameter("@Tdate", ToDate));
                        DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "AllAttendanceReportsProcedure", param.ToArray()).Tables[0];
                        LstddlStream.DataSource = dt;
                        LstddlStream.DataTextField = "StreamShortName";
                        LstddlStream.DataValueField = "StreamID";
                        LstddlStream.DataBind();
                        if (dt.Rows.Count > 0)
                        {
                            LstddlStream.Items.Insert(0, new ListItem("ALL", "0"));
                            LstddlStream.Enabled = true;
                            ScriptManager.RegisterStartupScript(this.Page, this.GetType(), System.Guid.NewGuid().ToString(), "$('#ctl00_ContentPlaceHolder1_LstddlInst').trigger('chosen:open');", true);
                        }
                        else
                        {
                            LstddlStream.Items.Clear();
                            LstddlStream.Enabled = false;
                        }
                    }
                    else
                    {
                        LstddlStream.Items.Clear();
                        LstddlStream.Enabled = false;
                    }
                }
                else
                {
                    LstddlStream.Items.Clear();
                    LstddlStream.Enabled = false;
                }
                // Semester loading comes next and reads the stream list as this method left it.
                BindSemester();

            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Fourth link in the cascade. It loads semesters for the selected streams and dates, then
        /// calls BindClass. The inner try reports a failed query as an alert but still lets
        /// BindClass run, whereas a failure outside it stops the chain.
        /// </summary>
        protected void BindSemester()
        {
            try
            {
                if ((LstddlStream.SelectedValue != null) && (!string.IsNullOrEmpty(LstddlStream.SelectedValue)))
                {
                    // Because of this inner catch, a failed semester query still reaches
                    // BindClass, which then works from the semester list as it was before.
                    try
                    {

                        string selectedValues = string.Join(",", LstddlStream.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                        string[] selectedArray = selectedValues.Split(',');
                        bool containsZero = selectedArray.Any(number => number.Trim() == "0");
                        if (containsZero)
                        {
                            selectedValues = string.Join(",", LstddlStream.Items.Cast<ListItem>().Select(i => i.Value));
                        }
                        if (selectedValues.StartsWith("0,"))
                        {
                            selectedValues = selectedValues.Substring(2);
                        }
                        if (selectedValues.Length > 0)
                        {
                            Getdate();
                            List<SqlParameter> param = new List<SqlParameter>();
                            param.Add(new SqlParameter("@Flag", "SelectSemester"));
                            param.Add(new SqlParameter("@StreamIDCSV", selectedValues));
                            param.Add(new SqlParameter("@Fdate", FromDate));
                            param.Add(new SqlParameter("@Tdate", ToDate));
                            DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "AllAttendanceReportsProcedure", param.ToArray()).Tables[0];
                            LstddlSem.DataSource = dt;
                            LstddlSem.DataTextField = "SemesterName";
                            LstddlSem.DataValueField = "SemesterID";
                            LstddlSem.DataBind();
                            if (dt.Rows.Count > 0)
                            {
                                LstddlSem.Items.Insert(0, new ListItem("ALL", "0"));
                                LstddlSem.Enabled = true;
                                ScriptManager.RegisterStartupScript(this.Page, this.GetType(), System.Guid.NewGuid().ToString(), "$('#ctl00_ContentPlaceHolder1_LstddlStream').trigger('chosen:open');", true);
                            }
                            else
                            {
                                // When the query returns no rows the list is emptied, but its
                                // Enabled state is left as it was.
                                LstddlSem.Items.Clear();
                            }
                        }
                        else
                        {
                            LstddlSem.Items.Clear();
                            LstddlSem.Enabled = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
                    }
                }
                else
                {
                    LstddlSem.Items.Clear();
                    LstddlSem.Enabled = false;
                }
                // BindClass is called whether the semester list was filled, emptied or left
                // unchanged by an error.
                BindClass();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }

        }
        /// <summary>
        /// Fifth link in the cascade. It loads classes for the selected semesters, filtered also by
        /// the expanded year and stream selections and the dates, then calls BindEmployee.
        /// </summary>
        protected void BindClass()
        {
            try
            {
                if ((LstddlSem.SelectedValue != null) && (!string.IsNullOrEmpty(LstddlSem.SelectedValue)))
                {
                    try
                    {

                        string selectedValues = string.Join(",", LstddlSem.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                        string[] selectedArray = selectedValues.Split(',');
                        bool containsZero = selectedArray.Any(number => number.Trim() == "0");
                        if (containsZero)
                        {
                            selectedValues = string.Join(",", LstddlSem.Items.Cast<ListItem>().Select(i => i.Value));
                        }
                        if (selectedValues.StartsWith("0,"))
                        {
                            selectedValues = selectedValues.Substring(2);
                        }
                        if (selectedValues.Length > 0)
                        {

                            // The year and stream lists are higher in the chain, but their current
                            // selections are read again here because the class query filters on
                            // them as well.
                            string yearValues = string.Join(",", ListYear.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                            string[] yearArray = yearValues.Split(',');
                            bool yearContainsZero = yearArray.Any(number => number.Trim() == "0");
                            if (yearContainsZero)
                            {
                                yearValues = string.Join(",", ListYear.Items.Cast<ListItem>().Select(i => i.Value));
                            }
                            if (yearValues.StartsWith("0,"))
                            {
                                yearValues = yearValues.Substring(2);
                            }
                            string streamValues = string.Join(",", LstddlStream.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                            string[] streamArray = streamValues.Split(',');
                            bool streamContainsZero = streamArray.Any(number => number.Trim() == "0");
                            if (streamContainsZero)
                            {
                                streamValues = string.Join(",", LstddlStream.Items.Cast<ListItem>().Select(i => i.Value));
                            }
                            if (streamValues.StartsWith("0,"))
                            {
                                streamValues = streamValues.Substring(2);
                            }
                            // Getdate is called again so the class query uses the current text
                            // boxes.
                            Getdate();
                            // The semester CSV is sent as @SemesterIDCSV. The year and stream
                            // strings go through the same ALL expansion used everywhere else on
                            // the page.
                            SqlParameter[] param = {
                                                    new SqlParameter("@Flag","SelectClass"),
                                                    new SqlParameter("@AcademicYearCSV",yearValues),
                                                    new SqlParameter("@StreamIDCSV",streamValues),
                                                    new SqlParameter("@Fdate", FromDate),
                                                    new SqlParameter("@Tdate",ToDate),
                                             new SqlParameter("@SemesterIDCSV",selectedValues),
                                            };
                            DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "AllAttendanceReportsProcedure", param).Tables[0];
                            LstddlClass.DataSource = dt;
                            LstddlClass.DataTextField = "ClassName";
                            LstddlClass.DataValueField = "ClassID";
                            LstddlClass.DataBind();
                            if (dt.Rows.Count > 0)
                            {
                                LstddlClass.Items.Insert(0, new ListItem("ALL", "0"));
                                LstddlClass.Enabled = true;
                                ScriptManager.RegisterStartupScript(this.Page, this.GetType(), System.Guid.NewGuid().ToString(), "$('#ctl00_ContentPlaceHolder1_LstddlSem').trigger('chosen:open');", true);
                            }
                            else
                            {
                                // An empty result clears the class list and leaves its Enabled
                                // state as it was.
                                LstddlClass.Items.Clear();
                            }
                        }
                        else
                        {
                            LstddlClass.Items.Clear();
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
                    }
                }
                else
                {
                    LstddlClass.Items.Clear();
                    LstddlClass.Enabled = false;
                }
                // Employees depend on the class selection, so they are rebuilt after every class
                // rebind, including when the class list ended up empty.
                BindEmployee();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }

        }
        /// <summary>
        /// Sixth link in the cascade. It loads employees for the selected classes, filtered also by
        /// year, stream and dates, then calls BindSubject.
        /// </summary>
        protected void BindEmployee()
        {
            try
            {
                if ((LstddlClass.SelectedValue != null) && (!string.IsNullOrEmpty(LstddlClass.SelectedValue)))
                {
                    try
                    {

                        string selectedValues = string.Join(",", LstddlClass.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                        string[] selectedArray = selectedValues.Split(',');
                        bool containsZero = selectedArray.Any(number => number.Trim() == "0");
                        if (containsZero)
                        {
                            selectedValues = string.Join(",", LstddlClass.Items.Cast<ListItem>().Select(i => i.Value));
                        }
                        if (selectedValues.StartsWith("0,"))
                        {
                            selectedValues = selectedValues.Substring(2);
                        }
                        if (selectedValues.Length > 0)
                        {



                            string yearValues = string.Join(",", ListYear.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                            string[] yearArray = yearValues.Split(',');
                            bool yearContainsZero = yearArray.Any(number => number.Trim() == "0");
                            if (yearContainsZero)
                            {
                                yearValues = string.Join(",", ListYear.Items.Cast<ListItem>().Select(i => i.Value));
                            }
                            if (yearValues.StartsWith("0,"))
                            {
                                yearValues = yearValues.Substring(2);
                            }
                            string streamValues = string.Join(",", LstddlStream.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                            string[] streamArray = streamValues.Split(',');
                            bool streamContainsZero = streamArray.Any(number => number.Trim() == "0");
                            if (streamContainsZero)
                            {
                                streamValues = string.Join(",", LstddlStream.Items.Cast<ListItem>().Select(i => i.Value));
                            }
                            if (streamValues.StartsWith("0,"))
                            {
                                streamValues = streamValues.Substring(2);
                            }
                            Getdate();
                            // The class CSV is sent under @ClassID. Employees come back with
                            // Empcode as their value, and BindSubject and btnPrint_Click send
                            // those codes on as EmpcodeCSV.
                            SqlParameter[] param = {
                                                    new SqlParameter("@Flag","SelecteEmployees"),
                                                    new SqlParameter("@AcademicYearCSV",yearValues),
                                                    new SqlParameter("@StreamIDCSV",streamValues),
                                                    new SqlParameter("@Fdate", FromDate),
                                                    new SqlParameter("@Tdate",ToDate),
                                             new SqlParameter("@ClassID",selectedValues),
                                            };
                            DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "AllAttendanceReportsProcedure", param).Tables[0];
                            LstddlEmp.DataSource = dt;
                            LstddlEmp.DataTextField = "EmpName";
                            LstddlEmp.DataValueField = "Empcode";
                            LstddlEmp.DataBind();
                            if (dt.Rows.Count > 0)
                            {
                                LstddlEmp.Items.Insert(0, new ListItem("ALL", "0"));
                                LstddlEmp.Enabled = true;
                                ScriptManager.RegisterStartupScript(this.Page, this.GetType(), System.Guid.NewGuid().ToString(), "$('#ctl00_ContentPlaceHolder1_LstddlClass').trigger('chosen:open');", true);
                            }
                            else
                            {
                                LstddlEmp.Items.Clear();
                            }
                        }
                        else
                        {
                            LstddlEmp.Items.Clear();
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
                    }
                }
                else
                {
                    LstddlEmp.Items.Clear();
                    LstddlEmp.Enabled = false;
                }
                // BindSubject reads the employee list as this method left it, so subjects always
                // follow the current employee selection.
                BindSubject();

            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Last link in the cascade. It loads subjects for the selected employees within the year,
        /// stream and date filters. It calls no further Bind method.
        /// </summary>
        protected void BindSubject()
        {
            try
            {
                if ((LstddlEmp.SelectedValue != null) && (!string.IsNullOrEmpty(LstddlEmp.SelectedValue)))
                {
                    try
                    {


                        // This string is built from the class list. It only takes part in the
                        // length check below and is not sent to the subject query.
                        string selectedValues = string.Join(",", LstddlClass.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                        string[] selectedArray = selectedValues.Split(',');
                        bool containsZero = selectedArray.Any(number => number.Trim() == "0");
                        if (containsZero)
                        {
                            selectedValues = string.Join(",", LstddlClass.Items.Cast<ListItem>().Select(i => i.Value));
                        }
                        if (selectedValues.StartsWith("0,"))
                        {
                            selectedValues = selectedValues.Substring(2);
                        }
                        // Employee codes are expanded with the ALL rule and become the @EmpcodeCSV
                        // filter.
                        string empValues = string.Join(",", LstddlEmp.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                        string[] empArray = empValues.Split(',');
                        bool empContainsZero = empArray.Any(number => number.Trim() == "0");
                        if (empContainsZero)
                        {
                            empValues = string.Join(",", LstddlEmp.Items.Cast<ListItem>().Select(i => i.Value));
                        }
                        if (empValues.StartsWith("0,"))
                        {
                            empValues = empValues.Substring(2);
                        }


                        // The subject query runs only when both the class and employee strings are
                        // non-empty. If either is empty, the subject list is cleared and disabled.
                        if (selectedValues.Length > 0 && empValues.Length > 0)
                        {
                            string yearValues = string.Join(",", ListYear.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                            string[] yearArray = yearValues.Split(',');
                            bool yearContainsZero = yearArray.Any(number => number.Trim() == "0");
                            if (yearContainsZero)
                            {
                                yearValues = string.Join(",", ListYear.Items.Cast<ListItem>().Select(i => i.Value));
                            }
                            if (yearValues.StartsWith("0,"))
                            {
                                yearValues = yearValues.Substring(2);
                            }
                            string streamValues = string.Join(",", LstddlStream.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));
                            string[] streamArray = streamValues.Split(',');
                            bool streamContainsZero = streamArray.Any(number => number.Trim() == "0");
                            if (streamContainsZero)
                            {
                                streamValues = string.Join(",", LstddlStream.Items.Cast<ListItem>().Select(i => i.Value));
                            }
                            if (streamValues.StartsWith("0,"))
                            {
                                streamValues = streamValues.Substring(2);
                            }
                            Getdate();
                            // The subject query filters on years, streams, dates and employee
                            // codes. The class selection does not reach it directly.
                            SqlParameter[] param = {
                                                    new SqlParameter("@Flag","SelectSubject"),
                                                    new SqlParameter("@AcademicYearCSV",yearValues),
                                                    new SqlParameter("@StreamIDCSV",streamValues),
                                                    new SqlParameter("@Fdate", FromDate),
                                                    new SqlParameter("@Tdate",ToDate),
                                             new SqlParameter("@EmpcodeCSV",empValues),
                                            };
                            DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "AllAttendanceReportsProcedure", param).Tables[0];
                            Lstddlsub.DataSource = dt;
                            Lstddlsub.DataTextField = "SubjectShortName";
                            Lstddlsub.DataValueField = "SubjectID";
                            Lstddlsub.DataBind();
                            if (dt.Rows.Count > 0)
                            {
                                Lstddlsub.Items.Insert(0, new ListItem("ALL", "0"));
                                Lstddlsub.Enabled = true;
                                ScriptManager.RegisterStartupScript(this.Page, this.GetType(), System.Guid.NewGuid().ToString(), "$('#ctl00_ContentPlaceHolder1_LstddlEmp').trigger('chosen:open');", true);
                            }
                            else
                            {
                                Lstddlsub.Items.Clear();
                            }
                        }
                        else
                        {
                            Lstddlsub.Items.Clear();
                            Lstddlsub.Enabled = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
                    }
                }

                else
                {
                    Lstddlsub.Items.Clear();
                    Lstddlsub.Enabled = false;
                }
            }
          
            catch (Exception ex)
            {
                // This outer catch only sees errors raised outside the inner try, such as reading
                // the employee list's SelectedValue.
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Fills the year list on the first request without starting the cascade, so the lower
        /// lists stay as the markup defines them until the user changes the year.
        /// </summary>
        public void SelectYear()
        {
            try
            {
                SqlParameter[] prm = new SqlParameter[1];
                prm[0] = new SqlParameter("@Flag", "SelectAcadamicYear");
                DataTable dt = SqlHelper.ExecuteDataset(con, CommandType.StoredProcedure, "AllAttendanceReportsProcedure", prm).Tables[0];
                // The ALL item is inserted whenever a table comes back, even one with no rows. In
                // that case the list holds only ALL, and the value "0" then reaches the university
                // check as a selection.
                if (dt != null)
                {
                    ListYear.DataSource = dt;
                    ListYear.DataTextField = "AcademicYear1";
                    ListYear.DataValueField = "AcademicYear";
                    ListYear.DataBind();
                    ListYear.Items.Insert(0, new ListItem("ALL", "0"));
                }
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Each list's change handler starts the cascade at the level just below that list, so only
        /// the dependent lists are rebuilt on the postback.
        /// </summary>
        protected void ListYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindUniversity();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Rebuilds institutes and everything below them when the university selection changes.
        /// </summary>
        protected void LstddlUni_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindInstitute();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Rebuilds streams and everything below them when the institute selection changes.
        /// </summary>
        protected void LstddlInst_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindStream();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }

        /// <summary>
        /// Rebuilds semesters and everything below them when the stream selection changes.
        /// </summary>
        protected void LstddlStream_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindSemester();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Rebuilds classes, employees and subjects when the semester selection changes.
        /// </summary>
        protected void LstddlSem_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindClass();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Rebuilds employees and subjects when the class selection changes.
        /// </summary>
        protected void LstddlClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindEmployee();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }
        /// <summary>
        /// Rebuilds only the subject list when the employee selection changes.
        /// </summary>
        protected void LstddlEmp_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindSubject();
            }
            catch (Exception ex)
            {
                System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "script", "alert(" + HttpUtility.JavaScriptStringEncode(ex.Message, true) + " );", true);
            }
        }

        /// <summary>
        /// Changing the report type clears the viewer, so the last report is not shown under the
        /// new choice until Print is pressed again.
        /// </summary>
        protected void ddlReport_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReportViewer1.ServerReport.Refresh();
            ReportViewer1.Reset();
        }
    }
