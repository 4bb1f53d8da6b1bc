<%@ Page Title="Material consumption" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_Rpt_MaterialConsumption" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Reports"></asp:Label> &gt;
        <asp:Label ID="lblMaterialConsumption" runat="server" Text="Material consumption"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item filter">
                <div class="item-title">
                    <asp:Label ID="lblFilter" runat="server" Text="Filter"></asp:Label>
                </div>
                <div class="item-body">
                    <div>
                        <asp:Label ID="lblDate" runat="server" Text="Date"></asp:Label>
                        <asp:TextBox ID="txtWeighTimeFrom" runat="server" CssClass="txt-readonly"></asp:TextBox>
                        <asp:TextBox ID="txtWeighTimeTo" runat="server" CssClass="txt-readonly"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Label ID="lblType" runat="server" Text="Type"></asp:Label>
                        <asp:DropDownList ID="ddlType" runat="server"></asp:DropDownList>
                    </div>
                    <div>
                        <asp:Label ID="lblMaterialNo" runat="server" Text="MaterialNo"></asp:Label>
                        <asp:TextBox ID="txtMaterialNo" runat="server"></asp:TextBox>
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
            <asp:Repeater ID="RptMaterialConsumption" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblConsumptionTime" runat="server" Text="Time"></asp:Label>
                            <%# Eval("ConsumptionTime") %>
                        </div>
                        <div class="item-body">
                            <asp:Repeater ID="RptMaterialConsumption2" runat="server" DataSource='<%# Eval("MaterialConsumption") %>'>
                                <ItemTemplate>
                                    <div><%# Eval("MaterialNo") %>: <%# Eval("ConsumptionWeight") %></div>
                                </ItemTemplate>
                            </asp:Repeater>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
