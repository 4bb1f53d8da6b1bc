<%@ Page Title="Bucket stock adjustments" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_Rpt_BucketStockAdjust" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Reports"></asp:Label> &gt;
        <asp:Label ID="lblBucketAdjust" runat="server" Text="Bucket stock adjustments"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item filter">
                <div class="item-title">
                    <asp:Label ID="lblFilter" runat="server" Text="Filter"></asp:Label>
                </div>
                <div class="item-body">
                    <div>
                        <asp:Label ID="lbTimeRange" runat="server" Text="AdjustTime"></asp:Label>
                        <asp:DropDownList ID="ddlDateRange" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDateRange_SelectedIndexChanged"></asp:DropDownList>
                        <asp:TextBox ID="txtWeighTimeFrom" runat="server" CssClass="txt-readonly"></asp:TextBox>
                        <asp:TextBox ID="txtWeighTimeTo" runat="server" CssClass="txt-readonly"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
                    </div>
                </div>
            </div>
            <div>
                <asp:Label ID="lbRecord" runat="server"></asp:Label>
                <asp:Label ID="lblRecord" runat="server" Text="records"></asp:Label>
            </div>
            <asp:Repeater ID="RptBucketAdjust" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblMaterialNo" runat="server" Text="MaterialNo"></asp:Label>
                            <%# Eval("MaterialNo") %>
                            <asp:Label ID="lblBucketNo" runat="server" Text="BucketNo"></asp:Label>
                            <%# Eval("BucketNo") %>
                        </div>
                        <div class="item-body">
                            <asp:Repeater ID="RptBucketAdjust2" runat="server" DataSource='<%# Eval("BucketStockAdjust") %>' OnItemDataBound="RptBucketAdjust2_ItemDataBound1">
                                <ItemTemplate>
                                    <div>
                                        <asp:Label ID="lblQty" runat="server" Text="Qty(g)"></asp:Label> <%# Eval("Qty") %>
                                        <asp:Label ID="lbAdjustTime" runat="server" Text="AdjustTime"></asp:Label> <%# Eval("AdjustTime", "{0:yyyy-MM-dd HH:mm:ss}") %>
                                    </div>
                                </ItemTemplate>
                            </asp:Repeater>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
