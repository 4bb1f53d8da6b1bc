<%@ Page Title="Batch report" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_Rpt_WorkOrderBatchEntry" %>
<%@ Register Src="~/m/uc/wucMWoWeighingRecord.ascx" TagPrefix="uc" TagName="wucMWoWeighingRecord" %>
<%@ Register Src="~/m/uc/wucWoAlarmRecord.ascx" TagPrefix="uc" TagName="wucWoAlarmRecord" %>
<%@ Register Src="~/m/uc/wucWoProcessRecord.ascx" TagPrefix="uc" TagName="wucWoProcessRecord" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <asp:Label ID="lblBatchReport" runat="server" Text="Batch report"></asp:Label>
        &gt; <asp:Label ID="lblWorkOrderEntry" runat="server"></asp:Label>
        <asp:Label ID="Label1" runat="server"></asp:Label>
        <asp:LinkButton ID="lbBack" runat="server" Text="Back" OnClick="lbBack_Click" CausesValidation="false"></asp:LinkButton>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <%-- one card a batch: BindBatchComboBox fills the lb* labels from hidBatch; the buttons carry the batch (CommandArgument) --%>
            <asp:Repeater ID="RptWorkOrderEntry" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblBatch" runat="server" Text="Batch"></asp:Label>
                            <%# Eval("Name") %>
                            <asp:HiddenField ID="hidBatch" runat="server" Value='<%# Eval("Value") %>' />
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblStartTime" runat="server" Text="StartTime"></asp:Label> <asp:Label ID="lbStartTime" runat="server"></asp:Label></div>
                            <div><asp:Label ID="lblFinishTime" runat="server" Text="FinishTime"></asp:Label> <asp:Label ID="lbFinishTime" runat="server"></asp:Label></div>
                            <div><asp:Label ID="lblBatchUseTime" runat="server" Text="UseTime(s)"></asp:Label> <asp:Label ID="lbBatchUseTime" runat="server"></asp:Label></div>
                            <div><asp:Label ID="lblBatchMixedTime" runat="server" Text="MixingTime(s)"></asp:Label> <asp:Label ID="lbBatchMixedTime" runat="server"></asp:Label></div>
                            <div><asp:Label ID="lblActualWeight" runat="server" Text="ActualWeight"></asp:Label> <asp:Label ID="lbActualWeight" runat="server"></asp:Label></div>
                            <div>
                                <asp:Button ID="btnWeighing" runat="server" Text="Weighing" CommandArgument='<%# Eval("Value") %>' OnClick="btnWeighing_Click" />
                                <asp:Button ID="btnAlarm" runat="server" Text="Alarms" CommandArgument='<%# Eval("Value") %>' OnClick="btnAlarm_Click" />
                                <asp:Button ID="btnProcess" runat="server" Text="Process" CommandArgument='<%# Eval("Value") %>' OnClick="btnProcess_Click" />
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <uc:wucMWoWeighingRecord ID="wucMWoWeighingRecord" runat="server" OnRptBindCompleted="wucMWoWeighingRecord_RptBindCompleted" />
            <uc:wucWoAlarmRecord ID="wucWoAlarmRecord" runat="server" OnRptBindCompleted="wucWoAlarmRecord_RptBindCompleted" />
            <uc:wucWoProcessRecord ID="wucWoProcessRecord" runat="server" OnRptBindCompleted="wucWoProcessRecord_RptBindCompleted" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
