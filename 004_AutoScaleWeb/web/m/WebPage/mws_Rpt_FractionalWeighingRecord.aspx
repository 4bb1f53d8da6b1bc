<%@ Page Title="Fractional weighing records" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_Rpt_FractionalWeighingRecord" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <asp:Label ID="lbFractionWeighing" runat="server" Text="Fractional weighing records"></asp:Label>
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
                        <asp:Label ID="lblTime" runat="server" Text="WeighTime"></asp:Label>
                        <asp:DropDownList ID="ddlDateRange" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDateRange_SelectedIndexChanged"></asp:DropDownList>
                    </div>
                    <div>
                        <asp:TextBox ID="txtWeighTimeFrom" runat="server" CssClass="txt-readonly"></asp:TextBox>
                        <asp:TextBox ID="txtWeighTimeTo" runat="server" CssClass="txt-readonly"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Label ID="lblShiftEntry" runat="server" Text="Shift"></asp:Label>
                        <asp:DropDownList ID="ddlShiftEntry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShiftEntry_SelectedIndexChanged"></asp:DropDownList>
                    </div>
                    <div>
                        <asp:CheckBox ID="chkNotShowRubber" runat="server" Text="Hide rubber" />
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
            <%-- work order > batch > step > materials (FarctionalWeighingListModel) --%>
            <asp:Repeater ID="RptFractionalWeighing" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("WorkOrderNo") %> <%# Eval("FormulaCode") %>
                        </div>
                        <div class="item-body">
                            <asp:Repeater ID="RptFractionalWeighing1" runat="server" DataSource='<%# Eval("FarctionalBatch") %>' OnItemDataBound="RptFractionalWeighing1_ItemDataBound">
                                <ItemTemplate>
                                    <div>
                                        <asp:Label ID="lbBatch" runat="server" Text="Batch"></asp:Label>
                                        <%# Eval("Batch") %>
                                    </div>
                                    <asp:Repeater ID="RptFractionalWeighing2" runat="server" DataSource='<%# Eval("FarctionalStep") %>'>
                                        <ItemTemplate>
                                            <div>
                                                <%# Eval("StepNo") %> <%# Eval("WeighTime") %>
                                            </div>
                                            <table class="rpt-table">
                                                <asp:Repeater ID="RptFractionalWeighing3" runat="server" DataSource='<%# Eval("FarctionalWeighing") %>'>
                                                    <ItemTemplate>
                                                        <tr>
                                                            <td><%# Eval("MaterialNo") %></td>
                                                            <td><%# Eval("MaterialName") %></td>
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
