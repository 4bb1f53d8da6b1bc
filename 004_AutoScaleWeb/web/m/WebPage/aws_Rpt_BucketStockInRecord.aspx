<%@ Page Title="Bucket stock-in records" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_Rpt_BucketStockInRecord" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Reports"></asp:Label> &gt;
        <asp:Label ID="lblBucketIn" runat="server" Text="Bucket stock-in records"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item filter">
                <div class="item-title">
                    <asp:Label ID="lblFilter" runat="server" Text="Filter"></asp:Label>
                </div>
                <div class="item-body">
                    <div>
                        <asp:Label ID="lblMaterialNo" runat="server" Text="MaterialNo"></asp:Label>
                        <asp:TextBox ID="txtMaterialNo" runat="server"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Label ID="lblDate" runat="server" Text="CreateTime"></asp:Label>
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
            <asp:Repeater ID="RptBucketStockIn" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblBucketNo" runat="server" Text="BucketNo"></asp:Label>
                            <%# Eval("BucketNo") %>
                            <%# Eval("MaterialNo") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblUnitBarcodeWeight" runat="server" Text="UnitBarcodeWeight"></asp:Label>
                                <%# Eval("UnitBarcodeWeight") %>
                            </div>
                            <div>
                                <asp:Label ID="lblBarcode" runat="server" Text="Barcode"></asp:Label>
                                <%# Eval("Barcode") %>
                            </div>
                            <div>
                                <asp:Label ID="lblCreateTime" runat="server" Text="CreateTime"></asp:Label>
                                <%# Eval("CreateTime") %>
                            </div>
                            <div>
                                <asp:Label ID="lblExpirationDate" runat="server" Text="ExpirationDate"></asp:Label>
                                <%# Eval("ExpirationDate") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <asp:LinkButton ID="lbReadMore" runat="server" Text="Read more" OnClick="lbReadMore_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
