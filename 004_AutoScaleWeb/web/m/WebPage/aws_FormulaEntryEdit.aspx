<%@ Page Title="aws_FormulaEntryEdit" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_FormulaEntryEdit" %>
<%-- The code-behind is a stub (no save handler): entries are edited on aws_FormulaEntry.aspx. --%>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> /
        <asp:Label ID="lblFormulaManagement" runat="server" Text="AWS formulas"></asp:Label> /
        <asp:Label ID="lblFormulaEntry" runat="server" Text="Materials"></asp:Label> /
        <asp:Label ID="lblFormulaEntryEdit" runat="server" Text="Edit material"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblFormula" runat="server"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblMaterialTitle" runat="server" Text="Material"></asp:Label>
                <asp:Label ID="lblMaterial" runat="server"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblTankNoTitle" runat="server" Text="Bucket"></asp:Label>
                <asp:Label ID="lblTankNo" runat="server"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblWeight" runat="server" Text="Weight(g)"></asp:Label>
                <asp:TextBox ID="txtWeight" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblSpeed2" runat="server" Text="Speed 2"></asp:Label>
                <asp:TextBox ID="txtSpeed2" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblSpeed3" runat="server" Text="Speed 3"></asp:Label>
                <asp:TextBox ID="txtSpeed3" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblInch" runat="server" Text="Inching"></asp:Label>
                <asp:TextBox ID="txtInch" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblFall" runat="server" Text="Drop difference"></asp:Label>
                <asp:TextBox ID="txtFall" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label>
                <asp:TextBox ID="txttolerance" runat="server"></asp:TextBox>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
