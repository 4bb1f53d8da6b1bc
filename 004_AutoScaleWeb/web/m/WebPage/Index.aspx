<%@ Page Title="Index" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.Index" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <%-- The machine choice posts back in full: the master's menus and machine name follow it. --%>
    <div>
        <asp:DropDownList ID="ddlMachine" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMachine_SelectedIndexChanged">
        </asp:DropDownList>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Repeater ID="RptWorkOrder" runat="server" OnItemDataBound="RptWorkOrder_ItemDataBound">
                <ItemTemplate>
                    <div class="item" data-state='<%# Eval("OrderState") %>'>
                        <div class="item-title">
                            <asp:Label ID="lblWorkOrderNo" runat="server" Text="WorkOrderNo"></asp:Label>
                            <%# Eval("WorkOrderNo") %>
                            <asp:Label ID="lblProductNo" runat="server" Text="ProductNo"></asp:Label>
                            <%# Eval("ProductNo") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblFormDate" runat="server" Text="FormDate"></asp:Label>
                                <%# Eval("FormDate") %>
                            </div>
                            <div>
                                <asp:Label ID="lblTargetBatchNum" runat="server" Text="TargetBatchNum"></asp:Label>
                                <%# Eval("TargetBatchNum") %>
                            </div>
                            <div>
                                <asp:Label ID="lblFinishBatchNum" runat="server" Text="FinishBatchNum"></asp:Label>
                                <%# Eval("FinishBatchNum") %>
                            </div>
                            <%-- AWS weights are in g, MWS in kg; RptWorkOrder_ItemDataBound hides the other pair --%>
                            <div id="divOrderWeight" runat="server">
                                <asp:Label ID="lblOrderWeight" runat="server" Text="OrderWeight(g)"></asp:Label>
                                <%# Eval("OrderWeight") %>
                            </div>
                            <div id="divMOrderWeight" runat="server">
                                <asp:Label ID="lblMOrderWeight" runat="server" Text="OrderWeight(kg)"></asp:Label>
                                <%# Eval("OrderWeight") %>
                            </div>
                            <div id="divFinishWeight" runat="server">
                                <asp:Label ID="lblFinishWeight" runat="server" Text="FinishWeight(g)"></asp:Label>
                                <%# Eval("FinishWeight") %>
                            </div>
                            <div id="divMFinishWeight" runat="server">
                                <asp:Label ID="lblMFinishWeight" runat="server" Text="FinishWeight(kg)"></asp:Label>
                                <%# Eval("FinishWeight") %>
                            </div>
                            <div>
                                <asp:Label ID="lblStartTime" runat="server" Text="StartTime"></asp:Label>
                                <%# Eval("StartTime") %>
                            </div>
                            <div>
                                <asp:Label ID="lblOrderState" runat="server" Text="OrderState"></asp:Label>
                                <%# Eval("OrderState") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <asp:LinkButton ID="lbReadMore" runat="server" Text="Read more" OnClick="lbReadMore_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
