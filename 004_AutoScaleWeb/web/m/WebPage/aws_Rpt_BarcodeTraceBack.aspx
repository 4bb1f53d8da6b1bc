<%@ Page Title="Barcode trace" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_Rpt_BarcodeTraceBack" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Reports"></asp:Label> &gt;
        <asp:Label ID="lblBarcodeTraceBack" runat="server" Text="Barcode trace"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:TextBox ID="txtBarcode" runat="server"></asp:TextBox>
                <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
                <asp:Label ID="lbRecord" runat="server"></asp:Label>
            </div>
            <%-- FormatRpt(hasData) shows this table only when the barcode was found --%>
            <table class="rpt-table">
                <tr><td><asp:Label ID="lbWorkOrderNo" runat="server" Text="WorkOrderNo"></asp:Label></td><td><asp:Label ID="lblWorkOrderNo" runat="server" Text=""></asp:Label></td></tr>
                <tr><td><asp:Label ID="lbFormulaCode" runat="server" Text="FormulaCode"></asp:Label></td><td><asp:Label ID="lblFormulaCode" runat="server" Text=""></asp:Label></td></tr>
                <tr><td><asp:Label ID="lbFormulaName" runat="server" Text="FormulaName"></asp:Label></td><td><asp:Label ID="lblFormulaName" runat="server" Text=""></asp:Label></td></tr>
                <tr><td><asp:Label ID="lbBatch" runat="server" Text="Batch"></asp:Label></td><td><asp:Label ID="lblBatch" runat="server" Text=""></asp:Label></td></tr>
                <tr><td><asp:Label ID="lbBatchWeight" runat="server" Text="BatchWeight(g)"></asp:Label></td><td><asp:Label ID="lblBatchWeight" runat="server" Text=""></asp:Label></td></tr>
                <tr><td colspan="2"><asp:Label ID="lbMaterialEntry" runat="server" Text="Materials"></asp:Label></td></tr>
                <asp:Repeater ID="RptBarcodeTrace" runat="server">
                    <ItemTemplate>
                        <tr><td><%# Eval("MaterialNo") %> <%# Eval("PartName") %></td><td><%# Eval("WeighingValue") %> <%# Eval("MaterialBarcode") %></td></tr>
                    </ItemTemplate>
                </asp:Repeater>
            </table>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
