<%@ Page Title="mws_FormulaAddNew" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_FormulaAddNew" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <a href="Index.aspx"><asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label></a> &gt;
        <a href="mws_Formula.aspx"><asp:Label ID="lbFormulaManagement" runat="server" Text="MWS formulas"></asp:Label></a> &gt;
        <asp:Label ID="lbFormulaAdd" runat="server" Text="Add"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lbFormulaCode" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblFormulaName" runat="server" Text="Formula name"></asp:Label>
                <asp:TextBox ID="txtFormulaName" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
                <asp:Button ID="btnCancel" runat="server" Text="Back" OnClick="btnCancel_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
