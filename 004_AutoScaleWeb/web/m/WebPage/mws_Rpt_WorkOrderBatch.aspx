<%@ Page Title="Batch report" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_Rpt_WorkOrderBatch" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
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
                        <asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
                    </div>
                </div>
            </div>
            <div>
                <asp:Label ID="lbRecord" runat="server"></asp:Label>
                <asp:Label ID="lblRecord" runat="server" Text="records" Visible="false"></asp:Label>
            </div>
            <%-- drill-downs: the batches of an order (mws_Rpt_WorkOrderBatchEntry) and its curves (mws_Rpt_WorkOrderGraph), ?wo=&batch=<finished batches> --%>
            <asp:Repeater ID="RptWorkOrderBatch" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("WorkOrderNo") %> <%# Eval("FormulaCode") %> <%# Eval("FormulaName") %>
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblWorkOrderDate" runat="server" Text="WorkOrderDate"></asp:Label> <%# Eval("WorkOrderDate") %></div>
                            <div><asp:Label ID="lblTargetBatchNum" runat="server" Text="TargetBatchNum"></asp:Label> <%# Eval("TargetBatchNum") %></div>
                            <div><asp:Label ID="lblFinishBatchNum" runat="server" Text="FinishBatchNum"></asp:Label> <%# Eval("FinishBatchNum") %></div>
                            <div><asp:Label ID="lblFinishWeight" runat="server" Text="FinishWeight(kg)"></asp:Label> <%# Eval("FinishWeight") %></div>
                            <div><asp:Label ID="lblStartTime" runat="server" Text="StartTime"></asp:Label> <%# Eval("StartTime") %></div>
                            <div>
                                <a href='mws_Rpt_WorkOrderBatchEntry.aspx?wo=<%# HttpUtility.UrlEncode(Eval("WorkOrderNo").ToString()) %>&amp;batch=<%# Eval("FinishBatchNum") %>'><asp:Label ID="lblBatchEntry" runat="server" Text="Batches"></asp:Label></a>
                                <a href='mws_Rpt_WorkOrderGraph.aspx?wo=<%# HttpUtility.UrlEncode(Eval("WorkOrderNo").ToString()) %>&amp;batch=<%# Eval("FinishBatchNum") %>'><asp:Label ID="lblBatchGraph" runat="server" Text="Curves"></asp:Label></a>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <asp:LinkButton ID="lbReadMore" runat="server" Text="Read more" Visible="false" OnClick="lbReadMore_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
