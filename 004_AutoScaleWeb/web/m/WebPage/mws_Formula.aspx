<%@ Page Title="mws_Formula" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_Formula" %>
<%@ Register Src="~/m/uc/wucDeleteConfirm.ascx" TagPrefix="uc" TagName="wucDeleteConfirm" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <a href="Index.aspx"><asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label></a> &gt;
        <asp:Label ID="lblFormulaManagement" runat="server" Text="MWS formulas"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item filter">
                <div class="item-body">
                    <asp:TextBox ID="txtFormulaFilter" runat="server"></asp:TextBox>
                    <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="btnGo_Click" CausesValidation="false" />
                    <asp:LinkButton ID="lbAddNew" runat="server" Text="Add" OnClick="lbAddNew_Click" CausesValidation="false"></asp:LinkButton>
                </div>
            </div>
            <%-- btnGotoURL: CommandArgument = target page | formula GUID | formula code --%>
            <asp:Repeater ID="RptFormula" runat="server">
                <ItemTemplate>
                    <div class="item collapsed">
                        <div class="item-title"><%# Eval("FormulaCode") %> (<%# Eval("FormulaName") %>)</div>
                        <div class="item-body">
                            <asp:Label ID="lblFormulaGroupNo" runat="server" Text="Group"></asp:Label> <%# Eval("FormulaGroupNo") %>
                            <asp:Label ID="lblMaterialTotalWeight" runat="server" Text="Total weight(kg)"></asp:Label> <%# Eval("MaterialTotalWeight") %>
                            <asp:Label ID="lblReviewState" runat="server" Text="Reviewed"></asp:Label> <%# Eval("ReviewState") %>
                            <div>
                                <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnGotoURL" CausesValidation="false"
                                    CommandArgument='<%# "mws_FormulaEdit.aspx|" + Eval("GUID") + "|" + Eval("FormulaCode") %>' />
                                <asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnGotoURL" CausesValidation="false"
                                    CommandArgument='<%# "mws_FormulaCopy.aspx|" + Eval("GUID") + "|" + Eval("FormulaCode") %>' />
                                <asp:Button ID="btnEntry" runat="server" Text="Materials" OnClick="btnGotoURL" CausesValidation="false"
                                    CommandArgument='<%# "mws_FormulaEntry.aspx|" + Eval("GUID") + "|" + Eval("FormulaCode") %>' />
                                <asp:Button ID="btnProcess" runat="server" Text="Process" OnClick="btnGotoURL" CausesValidation="false"
                                    CommandArgument='<%# "mws_FoProcessEntry.aspx|" + Eval("GUID") + "|" + Eval("FormulaCode") %>' />
                                <asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" CausesValidation="false"
                                    CommandArgument='<%# Eval("GUID") + "|" + Eval("FormulaCode") %>' />
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucDeleteConfirm ID="wucDeleteConfirm" runat="server" OnOKCompleted="wucDeleteConfirm_OKCompleted" OnCancelCompleted="wucDeleteConfirm_CancelCompleted" />
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
