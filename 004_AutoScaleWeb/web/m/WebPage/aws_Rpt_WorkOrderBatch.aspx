<%@ Page Title="Batch report" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_Rpt_WorkOrderBatch" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Reports"></asp:Label> &gt;
        <asp:Label ID="lblBatchReport" runat="server" Text="Batch report"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item filter">
                <div class="item-title">
                    <asp:Label ID="lblFilter" runat="server" Text="Filter"></asp:Label>
                </div>
                <div class="item-body">
                    <div>
                        <asp:Label ID="lblWorkOrderNo" runat="server" Text="WorkOrderNo"></asp:Label>
                        <asp:TextBox ID="txtWorkOrderNo" runat="server"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Label ID="lblFormulaCode" runat="server" Text="FormulaCode"></asp:Label>
                        <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Label ID="lblWeighTime" runat="server" Text="WeighTime"></asp:Label>
                        <asp:DropDownList ID="ddlDateRange" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDateRange_SelectedIndexChanged"></asp:DropDownList>
                        <asp:TextBox ID="txtWeighTimeFrom" runat="server" CssClass="txt-readonly"></asp:TextBox>
                        <asp:TextBox ID="txtWeighTimeTo" runat="server" CssClass="txt-readonly"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Label ID="lblShiftEntry" runat="server" Text="Shift"></asp:Label>
                        <asp:DropDownList ID="ddlShiftEntry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShiftEntry_SelectedIndexChanged"></asp:DropDownList>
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
            <asp:Repeater ID="RptWorkOrderBatch" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblWoNo" runat="server" Text="WorkOrderNo"></asp:Label>
                            <a href='aws_Rpt_WorkOrderParams.aspx?wo=<%# HttpUtility.UrlEncode(Eval("WorkOrderNo").ToString()) %>'><%# Eval("WorkOrderNo") %></a>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblFormula" runat="server" Text="Formula"></asp:Label>
                                <%# Eval("FormulaCode") %>
                            </div>
                            <div>
                                <asp:Label ID="lblFormulaName" runat="server" Text="FormulaName"></asp:Label>
                                <%# Eval("FormulaName") %>
                            </div>
                            <div>
                                <asp:Label ID="lblFormDate" runat="server" Text="FormDate"></asp:Label>
                                <%# Eval("FormDate") %>
                            </div>
                            <div>
                                <asp:Label ID="lblOrderBatchNum" runat="server" Text="OrderBatchNum"></asp:Label>
                                <%# Eval("OrderBatchNum") %>
                            </div>
                            <div>
                                <asp:Label ID="lblFinishBatchNum" runat="server" Text="FinishBatchNum"></asp:Label>
                                <%# Eval("FinishBatchNum") %>
                            </div>
                            <div>
                                <asp:Label ID="lblOrderWeight" runat="server" Text="OrderWeight"></asp:Label>
                                <%# Eval("OrderWeight") %>
                            </div>
                            <div>
                                <asp:Label ID="lblBatchWeight" runat="server" Text="FinishWeight"></asp:Label>
                                <%# Eval("BatchWeight") %>
                            </div>
                            <div>
                                <asp:Label ID="lblStartTime" runat="server" Text="StartTime"></asp:Label>
                                <%# Eval("StartTime") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <asp:LinkButton ID="lbReadMore" runat="server" Text="Read more" OnClick="lbReadMore_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
