<%@ Page Title="aws_Formula" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_Formula" %>
<%@ Register Src="~/m/uc/wucDeleteConfirm.ascx" TagPrefix="uc" TagName="wucDeleteConfirm" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> /
        <asp:Label ID="lblFormulaManagement" runat="server" Text="AWS formulas"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:LinkButton ID="lbAddNew" runat="server" Text="Add formula" OnClick="lbAddNew_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <div class="item filter">
                <div class="item-title">
                    <asp:Label ID="lblFormulaGroup" runat="server" Text="All groups"></asp:Label>
                </div>
                <div class="item-body">
                    <%-- the whole list (group ""), then one button a group --%>
                    <asp:LinkButton ID="lbFormulaGroupItem" runat="server" Text="All groups" CommandArgument="" OnClick="lbFormulaGroupItem_Click" CausesValidation="false"></asp:LinkButton>
                    <asp:Repeater ID="RptFormulaGroup" runat="server">
                        <ItemTemplate>
                            <asp:LinkButton ID="lbGroupItem" runat="server" Text='<%# Eval("GroupNo") %>' CommandArgument='<%# Eval("GroupNo") %>' OnClick="lbFormulaGroupItem_Click" CausesValidation="false"></asp:LinkButton>
                        </ItemTemplate>
                    </asp:Repeater>
                    <div>
                        <asp:TextBox ID="txtFormulaFilter" runat="server"></asp:TextBox>
                        <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="btnGo_Click" CausesValidation="false" />
                    </div>
                </div>
            </div>
            <asp:Repeater ID="RptFormula" runat="server">
                <ItemTemplate>
                    <div class="item collapsed">
                        <div class="item-title"><%# Eval("FormulaCode") %> <%# Eval("FormulaName") %></div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblFormulaGroupNo" runat="server" Text="Formula group"></asp:Label>
                                <%# Eval("FormulaGroupNo") %>
                            </div>
                            <div>
                                <asp:Label ID="lblMaterialTotalWeight" runat="server" Text="Total weight(g)"></asp:Label>
                                <%# Eval("MaterialTotalWeight") %>
                            </div>
                            <%-- CommandArgument: "target page|GUID|code" for btnGotoURL, "GUID|code" for btnDelete_Click --%>
                            <asp:Button ID="btnEntry" runat="server" Text="Materials" OnClick="btnGotoURL" CausesValidation="false"
                                CommandArgument='<%# "aws_FormulaEntry.aspx|" + Eval("GUID") + "|" + Eval("FormulaCode") %>' />
                            <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnGotoURL" CausesValidation="false"
                                CommandArgument='<%# "aws_FormulaEdit.aspx|" + Eval("GUID") + "|" + Eval("FormulaCode") %>' />
                            <asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnGotoURL" CausesValidation="false"
                                CommandArgument='<%# "aws_FormulaCopy.aspx|" + Eval("GUID") + "|" + Eval("FormulaCode") %>' />
                            <asp:Button ID="btnDelete" runat="server" Text="Delete" CssClass="delete-link" OnClick="btnDelete_Click" CausesValidation="false"
                                CommandArgument='<%# Eval("GUID") + "|" + Eval("FormulaCode") %>' />
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucDeleteConfirm ID="wucDeleteConfirm" runat="server" OnOKCompleted="wucDeleteConfirm_OKCompleted" OnCancelCompleted="wucDeleteConfirm_CancelCompleted" />
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
