<%@ Page Title="Order queue" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_WorkOrderSort" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label>
        &gt;
        <a href="aws_WorkOrder.aspx"><asp:Label ID="lblWorkOrderManagement" runat="server" Text="Work orders"></asp:Label></a>
        &gt;
        <asp:Label ID="lblWorkOrderSort" runat="server" Text="Order queue"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <%-- the orders not started, in queue order; Up/Down swap an order with its neighbour --%>
            <asp:Repeater ID="RptWorkOrder" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("WorkOrderNo") %>
                            <%# Eval("ProductNo") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblFormDate" runat="server" Text="Order date"></asp:Label>
                                <%# Eval("FormDate") %>
                                <asp:Label ID="lblTargetBatchNum" runat="server" Text="Target batches"></asp:Label>
                                <%# Eval("TargetBatchNum") %>
                            </div>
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
