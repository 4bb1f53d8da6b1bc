<%@ Page Title="mws_WorkOrderSort" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_WorkOrderSort" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <a href="mws_WorkOrder.aspx"><asp:Label ID="lblWorkOrderManagement" runat="server" Text="Work orders"></asp:Label></a> &gt;
        <asp:Label ID="lblWorkOrderSort" runat="server" Text="Queue"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <%-- lbUP/lbDn carry the work order id --%>
            <asp:Repeater ID="RptWorkOrder" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblWorkOrderNo" runat="server" Text="WorkOrderNo"></asp:Label>
                            <%# Eval("WorkOrderNo") %>
                            <asp:Label ID="lblProductNo" runat="server" Text="ProductNo"></asp:Label>
                            <%# Eval("ProductNo") %>
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblFormDate" runat="server" Text="FormDate"></asp:Label> <%# Eval("FormDate") %></div>
                            <div><asp:Label ID="lblTargetBatchNum" runat="server" Text="TargetBatchNum"></asp:Label> <%# Eval("TargetBatchNum") %></div>
                            <div>
                                <asp:LinkButton ID="lbUP" runat="server" Text="Up" CommandArgument='<%# Eval("id") %>' OnClick="lbUP_Click" CausesValidation="false"></asp:LinkButton>
                                <asp:LinkButton ID="lbDn" runat="server" Text="Down" CommandArgument='<%# Eval("id") %>' OnClick="lbDn_Click" CausesValidation="false"></asp:LinkButton>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
