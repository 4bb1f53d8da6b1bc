<%@ Page Title="mws_FormulaSelect" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_FormulaSelect" %>
<%@ Register Src="~/m/uc/wucMWoFormulaEntry.ascx" TagPrefix="uc" TagName="wucMWoFormulaEntry" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <a href="mws_WorkOrder.aspx"><asp:Label ID="lblWorkOrderManagement" runat="server" Text="Work orders"></asp:Label></a> &gt;
        <a href="mws_WorkOrderAdd.aspx"><asp:Label ID="lblWorkOrderAdd" runat="server" Text="Add"></asp:Label></a> &gt;
        <asp:Label ID="lblFormulaSelect" runat="server" Text="Formulas"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:TextBox ID="txtFormulaFilter" runat="server"></asp:TextBox>
                <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="btnGo_Click" CausesValidation="false" />
            </div>
            <%-- btnDetails: "GUID|FormulaCode"; btnChoose (btnGotoURL): "URL|GUID|FormulaCode" --%>
            <asp:Repeater ID="RptWorkOrder" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblFormulaCode" runat="server" Text="FormulaCode"></asp:Label>
                            <%# Eval("FormulaCode") %> <%# Eval("FormulaName") %>
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblFormulaVersion" runat="server" Text="FormulaVersion"></asp:Label> <%# Eval("FormulaVersion") %></div>
                            <div><asp:Label ID="lblMaterialTotalWeight" runat="server" Text="MaterialTotalWeight(kg)"></asp:Label> <%# Eval("MaterialTotalWeight") %></div>
                            <div>
                                <asp:Button ID="btnDetails" runat="server" Text="Details" CommandArgument='<%# Eval("GUID") + "|" + Eval("FormulaCode") %>' OnClick="btnDetails_Click" CausesValidation="false" />
                                <asp:Button ID="btnChoose" runat="server" Text="Select" CommandArgument='<%# "mws_WorkOrderAdd.aspx|" + Eval("GUID") + "|" + Eval("FormulaCode") %>' OnClick="btnGotoURL" CausesValidation="false" />
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucMWoFormulaEntry ID="wucMWOFormulaEntry" runat="server" OnRptBindCompleted="wucMWOFormulaEntry_RptBindCompleted" OnSelect="wucMWOFormulaEntry_Select" />
</asp:Content>
