<%@ Page Title="mws_FormulaEntryAdd" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_FormulaEntryAdd" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <a href="Index.aspx"><asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label></a> &gt;
        <a href="mws_Formula.aspx"><asp:Label ID="lblFormulaManagement" runat="server" Text="MWS formulas"></asp:Label></a> &gt;
        <asp:Label ID="lblFormulaEntry" runat="server" Text="Materials"></asp:Label> &gt;
        <asp:Label ID="lblAdd" runat="server" Text="Add"></asp:Label>
    </div>
    <div>
        <asp:Label ID="lblFormulaAdd" runat="server"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lbFormulaCode" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lbMaterialNo" runat="server" Text="Material"></asp:Label>
                <asp:TextBox ID="txtMaterialNo" runat="server"></asp:TextBox>
                <%-- the scales of a typed material --%>
                <asp:LinkButton ID="lbtnMaterialNo" runat="server" Text="Scales" OnClick="lbtnMaterialNo_Click" CausesValidation="false"></asp:LinkButton>
                <asp:Button ID="btnMaterialSelect" runat="server" Text="..." OnClick="btnMaterialSelect_Click" CausesValidation="false" />
            </div>
            <div>
                <asp:Label ID="lblScaleNo" runat="server" Text="Scale"></asp:Label>
                <asp:DropDownList ID="ddlScaleNo" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblWt" runat="server" Text="Weight(kg)"></asp:Label>
                <asp:TextBox ID="txtWt" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lbStepNo" runat="server" Text="Step"></asp:Label>
                <asp:DropDownList ID="ddlStepNo" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
                <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
