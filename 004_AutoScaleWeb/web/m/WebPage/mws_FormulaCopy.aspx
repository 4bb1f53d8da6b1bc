<%@ Page Title="mws_FormulaCopy" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_FormulaCopy" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <a href="Index.aspx"><asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label></a> &gt;
        <a href="mws_Formula.aspx"><asp:Label ID="lbFormulaManagement" runat="server" Text="MWS formulas"></asp:Label></a> &gt;
        <asp:Label ID="lblCopy" runat="server" Text="Copy"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lbFormulaCode" runat="server" Text="Source formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lbFormulaName" runat="server" Text="Source formula name"></asp:Label>
                <asp:TextBox ID="txtFormulaName" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lbFormulaCode0" runat="server" Text="New formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode0" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lbFormulaName0" runat="server" Text="New formula name"></asp:Label>
                <asp:TextBox ID="txtFormulaName0" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
                <asp:Button ID="btnCancel" runat="server" Text="Back" OnClick="btnCancel_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
