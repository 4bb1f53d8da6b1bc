<%@ Page Title="Empty bucket check records" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_Rpt_EmptyBucketCheckScaleRecord" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Reports"></asp:Label> &gt;
        <asp:Label ID="lblEmptyBucket" runat="server" Text="Empty bucket check records"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item filter">
                <div class="item-title">
                    <asp:Label ID="lblFilter" runat="server" Text="Filter"></asp:Label>
                </div>
                <div class="item-body">
                    <div>
                        <asp:Label ID="lblWeighTime" runat="server" Text="CheckTime"></asp:Label>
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
            <asp:Repeater ID="RptEmptyBucket" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblEndTime" runat="server" Text="EndTime"></asp:Label>
                            <%# Eval("EndTime") %>
                            <asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label>
                            <%# Eval("Tolerance") %>
                        </div>
                        <div class="item-body">
                            <asp:Repeater ID="Rptsub" runat="server" DataSource='<%# Eval("BucketScaleNo") %>' OnItemDataBound="Rptsub_ItemDataBound">
                                <ItemTemplate>
                                    <div>
                                        <asp:Label ID="lbScaleNo" runat="server" Text="ScaleNo"></asp:Label> <%# Eval("ScaleNo") %>
                                        <asp:Label ID="lbStandardValue" runat="server" Text="StandardValue"></asp:Label> / <asp:Label ID="lbRealValue" runat="server" Text="RealValue"></asp:Label>
                                        <asp:Repeater ID="RptEntry" runat="server" DataSource='<%# Eval("EntryBucket") %>'>
                                            <ItemTemplate>
                                                <div><%# Eval("StandardValue") %> / <%# Eval("RealValue") %></div>
                                            </ItemTemplate>
                                        </asp:Repeater>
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
