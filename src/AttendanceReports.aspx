<%@ Page Title="Attendance reports" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="AttendanceReports.aspx.cs" Inherits="AttendanceReports" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <p><asp:Label runat="server" AssociatedControlID="ListYear" Text="Academic year" /><br />
                <asp:ListBox ID="ListYear" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="ListYear_SelectedIndexChanged" /></p>
            <p><asp:Label runat="server" AssociatedControlID="LstddlUni" Text="University" /><br />
                <asp:ListBox ID="LstddlUni" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="LstddlUni_SelectedIndexChanged" /></p>
            <p><asp:Label runat="server" AssociatedControlID="LstddlInst" Text="Institute" /><br />
                <asp:ListBox ID="LstddlInst" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="LstddlInst_SelectedIndexChanged" /></p>
            <p><asp:Label runat="server" AssociatedControlID="LstddlStream" Text="Stream" /><br />
                <asp:ListBox ID="LstddlStream" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="LstddlStream_SelectedIndexChanged" /></p>
            <p><asp:Label runat="server" AssociatedControlID="LstddlSem" Text="Semester" /><br />
                <asp:ListBox ID="LstddlSem" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="LstddlSem_SelectedIndexChanged" /></p>
            <p><asp:Label runat="server" AssociatedControlID="LstddlClass" Text="Class" /><br />
                <asp:ListBox ID="LstddlClass" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="LstddlClass_SelectedIndexChanged" /></p>
            <p><asp:Label runat="server" AssociatedControlID="LstddlEmp" Text="Teacher" /><br />
                <asp:ListBox ID="LstddlEmp" runat="server" SelectionMode="Multiple" AutoPostBack="true" OnSelectedIndexChanged="LstddlEmp_SelectedIndexChanged" /></p>
            <p><asp:Label runat="server" AssociatedControlID="Lstddlsub" Text="Subject" /><br />
                <asp:ListBox ID="Lstddlsub" runat="server" SelectionMode="Multiple" /></p>
            <p><asp:Label runat="server" AssociatedControlID="txtFromDate" Text="From" />
                <asp:TextBox ID="txtFromDate" runat="server" />
                <asp:Label runat="server" AssociatedControlID="txttodate" Text="To" />
                <asp:TextBox ID="txttodate" runat="server" /></p>
            <p><asp:Label runat="server" AssociatedControlID="ddlReport" Text="Report" /><br />
                <asp:DropDownList ID="ddlReport" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlReport_SelectedIndexChanged" /></p>
            <p><asp:Button ID="btnPrint" runat="server" Text="Print" OnClick="btnPrint_Click" /></p>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
