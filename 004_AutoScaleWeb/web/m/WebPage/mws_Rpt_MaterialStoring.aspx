<%@ Page Title="Material stock" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_Rpt_MaterialStoring" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <asp:Label ID="lblMaterialStoring" runat="server" Text="Material stock"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lbRecord" runat="server"></asp:Label>
                <asp:Label ID="lblRecord" runat="server" Text="records" Visible="false"></asp:Label>
            </div>
            <%-- BindMaterialStoring reads hidFeedin and writes lblFeedin of each card --%>
            <asp:Repeater ID="RptMaterialStoring" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("MaterialNo") %> <%# Eval("MaterialName") %>
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblBucketNo" runat="server" Text="BucketNo"></asp:Label> <%# Eval("BucketNo") %></div>
                            <div><asp:Label ID="lblWeight" runat="server" Text="Weight"></asp:Label> <%# Eval("Weight") %></div>
                            <div>
                                <asp:Label ID="lbFeedin" runat="server" Text="Fed in"></asp:Label>
                                <asp:Label ID="lblFeedin" runat="server"></asp:Label>
                                <asp:HiddenField ID="hidFeedin" runat="server" Value='<%# Eval("Feedin") %>' />
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
