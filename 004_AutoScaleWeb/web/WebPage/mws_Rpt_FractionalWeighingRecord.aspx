<%@ Page Title="Fractional weighing records" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" Inherits="AutoScaleWeb.WebPage.mws_Rpt_FractionalWeighingRecord" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblWorkOrderNo" runat="server" Text="WorkOrderNo"></asp:Label>
                <asp:TextBox ID="txtWorkOrderNo" runat="server"></asp:TextBox>
                <asp:Label ID="lblFormulaCode" runat="server" Text="FormulaCode"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
                <asp:CheckBox ID="chkNotShowRubber" runat="server" Text="Hide rubber" />
            </div>
            <div>
                <asp:Label ID="lblWeighTime" runat="server" Text="WeighTime"></asp:Label>
                <asp:DropDownList ID="ddlDateRange" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDateRange_SelectedIndexChanged"></asp:DropDownList>
                <asp:TextBox ID="txtWeighTimeFrom" runat="server"></asp:TextBox>
                <asp:TextBox ID="txtWeighTimeTo" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblShiftEntry" runat="server" Text="Shift"></asp:Label>
                <asp:DropDownList ID="ddlShiftEntry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShiftEntry_SelectedIndexChanged"></asp:DropDownList>
            </div>
            <div>
                <asp:Button ID="btnSearch_S" runat="server" Text="Search" OnClick="btnSearch_S_Click" />
            </div>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server"></rsweb:ReportViewer>
            <%-- pressed by ShowMessageBtn() to show the message after the page has loaded --%>
            <asp:LinkButton ID="btnMessage" runat="server" CssClass="hidden" OnClick="btnMessage_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
</asp:Content>
