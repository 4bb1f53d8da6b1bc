<%@ Page Title="Batch report" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="AutoScaleWeb.WebPage.aws_Rpt_WorkOrderBatch" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Src="~/ucControls/ucGridViewPage.ascx" TagPrefix="uc" TagName="ucGridViewPage" %>
<%@ Register Src="~/ucControls/ucAWorkOrderReport.ascx" TagPrefix="uc" TagName="ucAWorkOrderReport" %>
<%@ Register Src="~/ucControls/ucAWorkOrderBatchReport.ascx" TagPrefix="uc" TagName="ucAWorkOrderBatchReport" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblWorkOrderNo" runat="server" Text="WorkOrderNo"></asp:Label>
                <asp:TextBox ID="txtWorkOrderNo" runat="server"></asp:TextBox>
                <asp:Label ID="lblFormulaCode" runat="server" Text="FormulaCode"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblWeighTime" runat="server" Text="WeighTime"></asp:Label>
                <asp:DropDownList ID="ddlDateRange" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDateRange_SelectedIndexChanged"></asp:DropDownList>
                <asp:TextBox ID="txtWeighTimeFrom" runat="server"></asp:TextBox>
                <asp:TextBox ID="txtWeighTimeTo" runat="server"></asp:TextBox>
                <asp:Label ID="lblShiftEntry" runat="server" Text="Shift"></asp:Label>
                <asp:DropDownList ID="ddlShiftEntry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShiftEntry_SelectedIndexChanged"></asp:DropDownList>
            </div>
            <div>
                <asp:Button ID="btnSearch_S" runat="server" Text="Search" OnClick="btnSearch_S_Click" />
                <asp:Button ID="btnPrintWorkOrder" runat="server" Text="Print work order" OnClick="btnPrintWorkOrder_Click" />
                <asp:Button ID="btnPrintBatch" runat="server" Text="Print batch" OnClick="btnPrintBatch_Click" />
            </div>
            <%-- a click on a row selects it (gvWorkOrder_RowDataBound); column 8 is the finished batch count the code reads back --%>
            <asp:GridView ID="gvWorkOrder" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" DataKeyNames="WorkOrderNo"
                OnRowDataBound="gvWorkOrder_RowDataBound" OnSelectedIndexChanged="gvWorkOrder_SelectedIndexChanged"
                OnPageIndexChanging="gvWorkOrder_PageIndexChanging" OnPreRender="gvWorkOrder_PreRender">
                <Columns>
                    <asp:BoundField DataField="WorkOrderNo" HeaderText="WorkOrderNo" />
                    <asp:BoundField DataField="FormulaCode" HeaderText="FormulaCode" />
                    <asp:BoundField DataField="FormulaName" HeaderText="FormulaName" />
                    <asp:BoundField DataField="FormDate" HeaderText="FormDate" />
                    <asp:BoundField DataField="OrderBatchNum" HeaderText="OrderBatchNum" />
                    <asp:BoundField DataField="MaterialTotalWeight" HeaderText="FormulaWeight" />
                    <asp:BoundField DataField="OrderWeight" HeaderText="OrderWeight" />
                    <asp:BoundField DataField="BatchWeight" HeaderText="FinishWeight" />
                    <asp:BoundField DataField="FinishBatchNum" HeaderText="FinishBatchNum" />
                    <asp:BoundField DataField="StartTime" HeaderText="StartTime" />
                    <asp:BoundField DataField="FinishTime" HeaderText="FinishTime" />
                </Columns>
                <PagerTemplate>
                    <uc:ucGridViewPage ID="ucGridViewPage" runat="server" />
                </PagerTemplate>
            </asp:GridView>
            <div>
                <asp:Label ID="lblBatch" runat="server" Text="Batch"></asp:Label>
                <asp:DropDownList ID="ddlBatch" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlBatch_SelectedIndexChanged"></asp:DropDownList>
                <asp:Label ID="lblBatchWeight" runat="server" Text="BatchWeight"></asp:Label>
                <asp:TextBox ID="txtBatchWeight" runat="server" ReadOnly="true"></asp:TextBox>
                <asp:Label ID="Barcode" runat="server" Text="Barcode"></asp:Label>
                <asp:TextBox ID="txtBarcode" runat="server" ReadOnly="true"></asp:TextBox>
                <asp:Label ID="lblStartTime" runat="server" Text="StartTime"></asp:Label>
                <asp:TextBox ID="txtBatchStartTime" runat="server" ReadOnly="true"></asp:TextBox>
                <asp:Label ID="lblOp1" runat="server" Text="Operator"></asp:Label>
                <asp:TextBox ID="txtBatchOp1" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblWeighingRecord" runat="server" Text="Weighing records"></asp:Label>
                <asp:GridView ID="gvWeighingRecord" runat="server" AutoGenerateColumns="false"
                    OnRowDataBound="gvWeighingRecord_RowDataBound" OnPreRender="gvWeighingRecord_PreRender">
                    <Columns>
                        <asp:BoundField DataField="ChannelNo" HeaderText="ChannelNo" />
                        <asp:BoundField DataField="MaterialNo" HeaderText="MaterialNo" />
                        <asp:BoundField DataField="PartName" HeaderText="PartName" />
                        <asp:BoundField DataField="SetValue" HeaderText="SetValue" />
                        <asp:BoundField DataField="WeighingValue" HeaderText="WeighingValue" />
                        <asp:BoundField DataField="ErrorValue" HeaderText="ErrorValue" />
                        <asp:BoundField DataField="ErrorRate" HeaderText="ErrorRate(%)" />
                        <asp:TemplateField HeaderText="IsError">
                            <ItemTemplate>
                                <asp:CheckBox ID="chkMeasuringError" runat="server" Enabled="false" />
                                <asp:HiddenField ID="hidMeasuringError" runat="server" Value='<%# Eval("IsError") %>' />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:BoundField DataField="WeighTime" HeaderText="WeighTime" />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <asp:Label ID="lblWeighingError" runat="server" Text="Weighing errors"></asp:Label>
                <asp:GridView ID="gvWeighingError" runat="server" AutoGenerateColumns="false" OnPreRender="gvWeighingError_PreRender">
                    <Columns>
                        <asp:BoundField DataField="AlarmTime" HeaderText="AlarmTime" />
                        <asp:BoundField DataField="AlarmGroup" HeaderText="AlarmGroup" />
                        <asp:BoundField DataField="AlarmCode" HeaderText="AlarmCode" />
                        <asp:BoundField DataField="AlarmMsg" HeaderText="AlarmMsg" />
                        <asp:BoundField DataField="Notes" HeaderText="Notes" />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <asp:Label ID="lblTrace" runat="server" Text="Trace"></asp:Label>
                <asp:GridView ID="gvTrace" runat="server" AutoGenerateColumns="false" OnPreRender="gvTrace_PreRender">
                    <Columns>
                        <asp:BoundField DataField="MaterialNo" HeaderText="MaterialNo" />
                        <asp:BoundField DataField="PartName" HeaderText="PartName" />
                        <asp:BoundField DataField="WeighingValue" HeaderText="WeighingValue" />
                        <asp:BoundField DataField="Barcode" HeaderText="Barcode" />
                        <asp:BoundField DataField="UnitBarcodeWeight" HeaderText="UnitBarcodeWeight" />
                        <asp:BoundField DataField="op1" HeaderText="Operator" />
                        <asp:BoundField DataField="CreateTime" HeaderText="CreateTime" />
                        <asp:BoundField DataField="ExpirationDate" HeaderText="ExpirationDate" />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <asp:Label ID="lblFormula" runat="server" Text="Formula"></asp:Label>
                <%-- columns 4-7 (speeds, inching, drop difference) are hidden in intelligent mode --%>
                <asp:GridView ID="gvFormula" runat="server" AutoGenerateColumns="false" OnPreRender="gvFormula_PreRender">
                    <Columns>
                        <asp:BoundField DataField="ChannelNo" HeaderText="ChannelNo" />
                        <asp:BoundField DataField="MaterialNo" HeaderText="MaterialNo" />
                        <asp:BoundField DataField="PartName" HeaderText="PartName" />
                        <asp:BoundField DataField="MaterialWeight" HeaderText="MaterialWeight" />
                        <asp:BoundField DataField="Speed2" HeaderText="Speed2" />
                        <asp:BoundField DataField="Speed3" HeaderText="Speed3" />
                        <asp:BoundField DataField="Inching" HeaderText="Inching" />
                        <asp:BoundField DataField="DropDiff" HeaderText="DropDiff" />
                        <asp:BoundField DataField="Tolerance" HeaderText="Tolerance" />
                    </Columns>
                </asp:GridView>
            </div>
            <%-- pressed by ShowMessageBtn() to show the message after the page has loaded --%>
            <asp:LinkButton ID="btnMessage" runat="server" CssClass="hidden" OnClick="btnMessage_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucAWorkOrderReport ID="ucAWorkOrderReport" runat="server" />
    <uc:ucAWorkOrderBatchReport ID="ucAWorkOrderBatchReport" runat="server" />
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
</asp:Content>
