// Stand-in for the ReportViewer web control (Microsoft.Reporting.WebForms): the package is not served
// here and no report server can run here. Instead of a report it shows in the page what the real viewer
// would ask the report server for: the server address, the report path, the user name and each
// parameter. It keeps that across postbacks until Reset().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    public interface IReportServerCredentials
    {
        WindowsIdentity ImpersonationUser { get; }
        ICredentials NetworkCredentials { get; }
        bool GetFormsCredentials(out Cookie authCookie, out string userName, out string password, out string authority);
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    public class ServerReport
    {
        private readonly StateBag state;

        internal ServerReport(StateBag state)
        {
            this.state = state;
        }

        public Uri ReportServerUrl
        {
            get { return state["Url"] == null ? null : new Uri((string)state["Url"]); }
            set { state["Url"] = value.ToString(); }
        }

        public IReportServerCredentials ReportServerCredentials
        {
            set { state["User"] = value.NetworkCredentials.GetCredential(ReportServerUrl, "Basic").UserName; }
        }

        public string ReportPath
        {
            get { return (string)state["Path"]; }
            set { state["Path"] = value; }
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            state["Parameters"] = parameters.Select(p => p.Name).ToArray();
            state["Values"] = parameters.Select(p => p.Value).ToArray();
        }

        public void Refresh()
        {
            // Nothing to fetch: the viewer renders what was set when the page renders.
        }

        internal void Render(HtmlTextWriter writer)
        {
            if (ReportPath == null)
            {
                return;
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Dl);
            Row(writer, "ReportServerUrl", (string)state["Url"]);
            Row(writer, "ReportPath", ReportPath);
            Row(writer, "UserName", (string)state["User"]);
            string[] names = (string[])state["Parameters"] ?? new string[0];
            string[] values = (string[])state["Values"];
            for (int i = 0; i < names.Length; i++)
            {
                Row(writer, names[i], values[i]);
            }
            writer.RenderEndTag();
        }

        private static void Row(HtmlTextWriter writer, string name, string value)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Dt);
            writer.WriteEncodedText(name);
            writer.RenderEndTag();
            writer.RenderBeginTag(HtmlTextWriterTag.Dd);
            writer.WriteEncodedText(value ?? "");
            writer.RenderEndTag();
        }
    }

    public class ReportViewer : WebControl
    {
        public ReportViewer() : base(HtmlTextWriterTag.Div)
        {
        }

        public ServerReport ServerReport
        {
            get { return new ServerReport(ViewState); }
        }

        public void Reset()
        {
            ViewState.Clear();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ServerReport.Render(writer);
        }
    }
}
