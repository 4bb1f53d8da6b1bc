<%@ Page Title="aws_FormulaEntryAddNew" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_FormulaEntryAddNew" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> /
        <asp:Label ID="lblFormulaManagement" runat="server" Text="AWS formulas"></asp:Label> /
        <asp:Label ID="lblFormulaCode" runat="server"></asp:Label> /
        <asp:Label ID="lblAddNew" runat="server" Text="Add material"></asp:Label>
        <asp:Label ID="lblFormula" runat="server"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <%-- material and bucket follow each other --%>
            <div>
                <asp:Label ID="lblMaterial" runat="server" Text="Material"></asp:Label>
                <asp:DropDownList ID="ddlMaterial" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMaterial_SelectedIndexChanged"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblTank" runat="server" Text="Bucket"></asp:Label>
                <asp:DropDownList ID="ddlTank" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTank_SelectedIndexChanged"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblWt" runat="server" Text="Weight(g)"></asp:Label>
                <asp:TextBox ID="txtWt" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
                <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
