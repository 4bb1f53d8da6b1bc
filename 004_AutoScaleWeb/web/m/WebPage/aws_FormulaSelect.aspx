<%@ Page Title="Formula select" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_FormulaSelect" %>
<%@ Register Src="~/m/uc/wucWOFormulaEntry.ascx" TagPrefix="uc" TagName="wucWOFormulaEntry" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label>
        &gt;
        <a href="aws_WorkOrder.aspx"><asp:Label ID="lblWorkOrderManagement" runat="server" Text="Work orders"></asp:Label></a>
        &gt;
        <a href="aws_WorkOrderAddNew.aspx"><asp:Label ID="lblWorkOrderAdd" runat="server" Text="New work order"></asp:Label></a>
        &gt;
        <asp:Label ID="lblFormulaSelect" runat="server" Text="Formula select"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <%-- formula groups: the chosen one is shown in lblFormulaGroup; lbFormulaGroupItem (no group) lists all --%>
            <div>
                <asp:Label ID="lblFormulaGroup" runat="server" Text="All"></asp:Label>
                <asp:LinkButton ID="lbFormulaGroupItem" runat="server" Text="All" CommandArgument="" OnClick="lbFormulaGroupItem_Click" CausesValidation="false"></asp:LinkButton>
                <asp:Repeater ID="RptFormulaGroup" runat="server">
                    <ItemTemplate>
                        <asp:LinkButton ID="lbFormulaGroupItem" runat="server" Text='<%# Eval("GroupNo") %>' CommandArgument='<%# Eval("GroupNo") %>' OnClick="lbFormulaGroupItem_Click" CausesValidation="false"></asp:LinkButton>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <div>
                <asp:TextBox ID="txtFormulaFilter" runat="server"></asp:TextBox>
                <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="btnGo_Click" CausesValidation="false" />
            </div>
            <%-- one card a formula: Details shows its entries, Select takes it to the new order --%>
            <asp:Repeater ID="RptWorkOrder" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("FormulaCode") %>
                            <%# Eval("FormulaName") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblMaterialTotalWeight" runat="server" Text="Total weight(g)"></asp:Label>
                                <%# Eval("MaterialTotalWeight") %>
                            </div>
                            <div>
                                <asp:Button ID="btnDetails" runat="server" Text="Details" CommandArgument='<%# Eval("GUID") + "|" + Eval("FormulaCode") %>' OnClick="btnDetails_Click" CausesValidation="false" />
                                <asp:Button ID="btnSelectFormula" runat="server" Text="Select" CommandArgument='<%# "aws_WorkOrderAddNew.aspx|" + Eval("GUID") + "|" + Eval("FormulaCode") %>' OnClick="btnGotoURL" CausesValidation="false" />
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucWOFormulaEntry ID="wucWOFormulaEntry" runat="server" OnRptBindCompleted="wucWOFormulaEntry_RptBindCompleted" OnSelect="wucWOFormulaEntry_Select" />
</asp:Content>
