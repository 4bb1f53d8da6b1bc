<%@ Page Title="aws_FormulaEntryAddNewMS" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_FormulaEntryAddNewMS" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> /
        <asp:Label ID="lblFormulaManagement" runat="server" Text="AWS formulas"></asp:Label> /
        <asp:Label ID="lblFormulaCode" runat="server"></asp:Label> /
        <asp:Label ID="lblAddNew" runat="server" Text="Add manual material"></asp:Label>
        <asp:Label ID="lblFormula" runat="server"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblMaterial" runat="server" Text="Material"></asp:Label>
                <asp:DropDownList ID="ddlMaterial" runat="server"></asp:DropDownList>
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
</asp:Content>
