<%@ Page Title="Batch report" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_Rpt_WorkOrderParams" %>
<%@ Register Src="~/m/uc/wucWoWeighingRecord.ascx" TagPrefix="uc" TagName="wucWoWeighingRecord" %>
<%@ Register Src="~/m/uc/wucWoAlarmRecord.ascx" TagPrefix="uc" TagName="wucWoAlarmRecord" %>
<%@ Register Src="~/m/uc/wucWoBatchBarcode.ascx" TagPrefix="uc" TagName="wucWoBatchBarcode" %>
<%@ Register Src="~/m/uc/wucWoFormulaRecord.ascx" TagPrefix="uc" TagName="wucWoFormulaRecord" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Reports"></asp:Label> &gt;
        <asp:Label ID="lblBatchReport" runat="server" Text="Batch report"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblWorkOrderEntry" runat="server"></asp:Label>
                <asp:Label ID="lbBatch" runat="server" Text="Batches"></asp:Label>
                <asp:LinkButton ID="lbBack" runat="server" Text="Back" OnClick="lbBack_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <asp:Repeater ID="RptWorkOrderParams" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblBatchNo" runat="server" Text="Batch"></asp:Label>
                            <%# Eval("Batch") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblBatchWeight" runat="server" Text="BatchWeight"></asp:Label>
                                <%# Eval("BatchWeight") %>
                            </div>
                            <div>
                                <asp:Label ID="lblBarcode" runat="server" Text="Barcode"></asp:Label>
                                <%# Eval("Barcode") %>
                            </div>
                            <div>
                                <asp:Label ID="lblCreateTime" runat="server" Text="CreateTime"></asp:Label>
                                <%# Eval("CreateTime") %>
                            </div>
                            <div>
                                <asp:Label ID="lblOp1" runat="server" Text="Operator"></asp:Label>
                                <%# Eval("op1") %>
                            </div>
                            <div>
                                <asp:Button ID="btnWeighing" runat="server" Text="Weighing" CommandArgument='<%# Eval("Batch") %>' OnClick="btnWeighing_Click" />
                                <asp:Button ID="btnAlarm" runat="server" Text="Alarms" CommandArgument='<%# Eval("Batch") %>' OnClick="btnAlarm_Click" />
                                <asp:Button ID="btnBatch" runat="server" Text="Barcodes" CommandArgument='<%# Eval("Batch") %>' OnClick="btnBatch_Click" />
                                <asp:Button ID="btnFormula" runat="server" Text="Formula" CommandArgument='<%# Eval("Batch") %>' OnClick="btnFormula_Click" />
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <uc:wucWoWeighingRecord ID="wucWoWeighingRecord" runat="server" OnRptBindCompleted="wucWoWeighingRecord_RptBindCompleted" />
            <uc:wucWoAlarmRecord ID="wucWoAlarmRecord" runat="server" OnRptBindCompleted="wucWoAlarmRecord_RptBindCompleted" />
            <uc:wucWoBatchBarcode ID="wucWoBatchBarcode" runat="server" OnRptBindCompleted="wucWoBatchBarcode_RptBindCompleted" />
            <uc:wucWoFormulaRecord ID="wucWoFormulaRecord" runat="server" OnRptBindCompleted="wucWoFormulaRecord_RptBindCompleted" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
