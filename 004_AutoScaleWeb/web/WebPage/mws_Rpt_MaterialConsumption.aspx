<%@ Page Title="Main material consumption" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" Inherits="AutoScaleWeb.WebPage.mws_Rpt_MaterialConsumption" %>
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
                <asp:Label ID="lblWeighTime" runat="server" Text="Date"></asp:Label>
                <asp:TextBox ID="txtWeighTimeFrom" runat="server"></asp:TextBox>
                <asp:TextBox ID="txtWeighTimeTo" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblType" runat="server" Text="Type"></asp:Label>
                <asp:DropDownList ID="ddlType" runat="server"></asp:DropDownList>
                <asp:Label ID="lblMaterialNo" runat="server" Text="MaterialNo"></asp:Label>
                <asp:TextBox ID="txtMaterialNo" runat="server"></asp:TextBox>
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
