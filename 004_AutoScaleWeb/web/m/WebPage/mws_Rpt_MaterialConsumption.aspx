<%@ Page Title="Main material consumption" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_Rpt_MaterialConsumption" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <asp:Label ID="lblMaterialConsumption" runat="server" Text="Main material consumption"></asp:Label>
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
                <asp:Label ID="lblRecord" runat="server" Text="records" Visible="false"></asp:Label>
            </div>
            <%-- one card a period (MaterialConsumptionListModel) --%>
            <asp:Repeater ID="RptMaterialConsumption" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("ConsumptionTime") %>
                        </div>
                        <div class="item-body">
                            <table class="rpt-table">
                                <asp:Repeater ID="RptMaterialConsumption1" runat="server" DataSource='<%# Eval("MaterialConsumption") %>'>
                                    <ItemTemplate>
                                        <tr>
                                            <td><%# Eval("MaterialNo") %></td>
                                            <td><%# Eval("ConsumptionWeight") %></td>
                                        </tr>
                                    </ItemTemplate>
                                </asp:Repeater>
                            </table>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
