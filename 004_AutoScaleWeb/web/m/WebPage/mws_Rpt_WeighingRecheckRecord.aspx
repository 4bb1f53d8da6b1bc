<%@ Page Title="Weighing re-check records" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_Rpt_WeighingRecheckRecord" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <asp:Label ID="lblWeighingReCheck" runat="server" Text="Weighing re-check records"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item filter">
                <div class="item-title">
                    <asp:Label ID="lblFilter" runat="server" Text="Filter"></asp:Label>
                </div>
                <div class="item-body">
                    <div>
                        <asp:Label ID="lbWorkOrderNo" runat="server" Text="WorkOrderNo"></asp:Label>
                        <asp:TextBox ID="txtWorkOrderNo" runat="server"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Label ID="lbFormulaCode" runat="server" Text="FormulaCode"></asp:Label>
                        <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Label ID="lblTime" runat="server" Text="RecheckingTime"></asp:Label>
                        <asp:DropDownList ID="ddlDateRange" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDateRange_SelectedIndexChanged"></asp:DropDownList>
                    </div>
                    <div>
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
                <asp:Label ID="lblRecord" runat="server" Text="records" Visible="false"></asp:Label>
            </div>
            <%-- work order > batch > step > re-checks (WeighingRecheckListModel) --%>
            <asp:Repeater ID="RptWeighingRecheck" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("WorkOrderNo") %> <%# Eval("FormulaCode") %>
                        </div>
                        <div class="item-body">
                            <asp:Repeater ID="RptWeighingRecheck1" runat="server" DataSource='<%# Eval("WeighingRecheck") %>'>
                                <ItemTemplate>
                                    <asp:Repeater ID="RptWeighingRecheck2" runat="server" DataSource='<%# Eval("WeighingBatch") %>' OnItemDataBound="RptWeighingRecheck2_ItemDataBound">
                                        <ItemTemplate>
                                            <div>
                                                <asp:Label ID="lbBatch" runat="server" Text="Batch"></asp:Label>
                                                <%# DataBinder.Eval(((RepeaterItem)Container.Parent.Parent).DataItem, "Batch") %>
                                                <asp:Label ID="lbStepNo" runat="server" Text="StepNo"></asp:Label>
                                                <%# Eval("StepNo") %>
                                            </div>
                                            <table class="rpt-table">
                                                <tr>
                                                    <th><asp:Label ID="lbSettingValue" runat="server" Text="SettingValue"></asp:Label></th>
                                                    <th><asp:Label ID="lbTolerance" runat="server" Text="Tolerance"></asp:Label></th>
                                                    <th><asp:Label ID="lbWeighingValue" runat="server" Text="WeighingValue"></asp:Label></th>
                                                </tr>
                                                <asp:Repeater ID="RptWeighingRecheck3" runat="server" DataSource='<%# Eval("WeighingStep") %>'>
                                                    <ItemTemplate>
                                                        <tr>
                                                            <td><%# Eval("SettingValue") %></td>
                                                            <td><%# Eval("Tolerance") %></td>
                                                            <td><%# Eval("WeighingValue") %></td>
                                                        </tr>
                                                    </ItemTemplate>
                                                </asp:Repeater>
                                            </table>
                                        </ItemTemplate>
                                    </asp:Repeater>
                                </ItemTemplate>
                            </asp:Repeater>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <asp:LinkButton ID="lbReadMore" runat="server" Text="Read more" Visible="false" OnClick="lbReadMore_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
