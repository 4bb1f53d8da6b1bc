<%@ Page Title="Batch report" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="AutoScaleWeb.WebPage.mws_Rpt_WorkOrderBatch" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Src="~/ucControls/ucGridViewPage.ascx" TagPrefix="uc" TagName="ucGridViewPage" %>
<%@ Register Src="~/ucControls/ucMWOBatchReport.ascx" TagPrefix="uc" TagName="ucMWOBatchReport" %>
<%@ Register Src="~/ucControls/ucMWOBatchCurveGraph.ascx" TagPrefix="uc" TagName="ucMWOBatchCurveGraph" %>
<%@ Register Src="~/ucControls/ucMWOBatchCurveComparison.ascx" TagPrefix="uc" TagName="ucMWOBatchCurveComparison" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <%-- the grid posts Select$n from its rows (GetPostBackClientHyperlink registers no event validation) --%>
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="hidWorkOrderNo" runat="server" />
            <asp:HiddenField ID="hidFormulaCode" runat="server" />
            <asp:HiddenField ID="hidFormulaName" runat="server" />
            <asp:HiddenField ID="hidTargetBatchNum" runat="server" />
            <%-- pressed by ShowMessageBtn() to show the message after the page has loaded --%>
            <asp:LinkButton ID="btnMessage" runat="server" CssClass="hidden" OnClick="btnMessage_Click" CausesValidation="false"></asp:LinkButton>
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
                <asp:Button ID="btnPrint_P" runat="server" Text="Print" OnClick="btnPrint_P_Click" />
            </div>
            <%-- a click on a row selects it (gvWorkOrder_RowDataBound); the code reads back cells 1 (FormulaCode), 2 (FormulaName), 5 (TargetBatchNum), 6 (FinishBatchNum) and hidLineID --%>
            <asp:GridView ID="gvWorkOrder" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" DataKeyNames="WorkOrderNo,LineID"
                OnRowDataBound="gvWorkOrder_RowDataBound" OnSelectedIndexChanged="gvWorkOrder_SelectedIndexChanged"
                OnPageIndexChanging="gvWorkOrder_PageIndexChanging" OnPreRender="gvWorkOrder_PreRender">
                <Columns>
                    <asp:BoundField DataField="WorkOrderNo" HeaderText="WorkOrderNo" />
                    <asp:BoundField DataField="FormulaCode" HeaderText="FormulaCode" />
                    <asp:BoundField DataField="FormulaName" HeaderText="FormulaName" />
                    <asp:BoundField DataField="WorkOrderDate" HeaderText="WorkOrderDate" />
                    <asp:TemplateField HeaderText="LineID">
                        <ItemTemplate>
                            <%# Eval("LineID") %>
                            <asp:HiddenField ID="hidLineID" runat="server" Value='<%# Eval("LineID") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="TargetBatchNum" HeaderText="TargetBatchNum" />
                    <asp:BoundField DataField="FinishBatchNum" HeaderText="FinishBatchNum" />
                    <asp:BoundField DataField="MaterialTotalWeight" HeaderText="FormulaWeight" />
                    <asp:BoundField DataField="FinishWeight" HeaderText="FinishWeight" />
                    <asp:BoundField DataField="StartTime" HeaderText="StartTime" />
                    <asp:BoundField DataField="FinishTime" HeaderText="FinishTime" />
                </Columns>
                <PagerTemplate>
                    <uc:ucGridViewPage ID="ucGridViewPage" runat="server" />
                </PagerTemplate>
            </asp:GridView>
            <%-- the curve comparison block: divBatchShow() shows it when the machine uses automatic control --%>
            <div id="divBatch" class="hidden">
                <div>
                    <asp:Label ID="lblBatchCurveComparison" runat="server" Text="Batch curve comparison"></asp:Label>
                    <asp:Label ID="lblCurveType" runat="server" Text="CurveType"></asp:Label>
                    <asp:DropDownList ID="ddlCurveType" runat="server"></asp:DropDownList>
                    <asp:Button ID="btnQueryCurveComparison" runat="server" Text="Compare" OnClick="btnQueryCurveComparison_Click" />
                </div>
                <div>
                    <asp:Button ID="btnCurve1Assignment" runat="server" Text="Curve 1" OnClick="btnCurve1Assignment_Click" />
                    <asp:Panel ID="pnlCurve1" runat="server">
                        <asp:Label ID="lblWorkOrder1" runat="server" Text="WorkOrderNo"></asp:Label>
                        <asp:TextBox ID="txtWorkOrderNo1" runat="server"></asp:TextBox>
                        <asp:HiddenField ID="hidFormulaCode1" runat="server" />
                        <asp:HiddenField ID="hidFormulaName1" runat="server" />
                        <asp:LinkButton ID="lnkMsg" runat="server" CssClass="hidden" OnClick="lnkMsg_Click" CausesValidation="false"></asp:LinkButton>
                        <asp:Label ID="lblBatchNo1" runat="server" Text="Batch"></asp:Label>
                        <asp:TextBox ID="txtBatch1" runat="server"></asp:TextBox>
                    </asp:Panel>
                </div>
                <div>
                    <asp:Button ID="btnCurve2Assignment" runat="server" Text="Curve 2" OnClick="btnCurve2Assignment_Click" />
                    <asp:Panel ID="pnlCurve2" runat="server">
                        <asp:Label ID="lblWorkOrder2" runat="server" Text="WorkOrderNo"></asp:Label>
                        <asp:TextBox ID="txtWorkOrderNo2" runat="server"></asp:TextBox>
                        <asp:HiddenField ID="hidFormulaCode2" runat="server" />
                        <asp:HiddenField ID="hidFormulaName2" runat="server" />
                        <asp:Label ID="lblBatchNo2" runat="server" Text="Batch"></asp:Label>
                        <asp:TextBox ID="txtBatch2" runat="server"></asp:TextBox>
                    </asp:Panel>
                </div>
            </div>
            <div>
                <asp:Label ID="lblBatch" runat="server" Text="Batch"></asp:Label>
                <asp:DropDownList ID="ddlBatch" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlBatch_SelectedIndexChanged"></asp:DropDownList>
                <asp:Label ID="lblActualWeight" runat="server" Text="ActualWeight"></asp:Label>
                <asp:TextBox ID="txtBatchActualWeight" runat="server" ReadOnly="true"></asp:TextBox>
                <asp:Button ID="btnBatchCurve" runat="server" Text="Batch curve" OnClick="btnBatchCurve_Click" />
            </div>
            <div>
                <asp:Label ID="lblBatchTime" runat="server" Text="UseTime(s)"></asp:Label>
                <asp:TextBox ID="txtBatchUseTime" runat="server" ReadOnly="true"></asp:TextBox>
                <asp:Label ID="lblBatchMixedTime" runat="server" Text="MixingTime(s)"></asp:Label>
                <asp:TextBox ID="txtBatchMixedTime" runat="server" ReadOnly="true"></asp:TextBox>
                <asp:Label ID="lblStartTime" runat="server" Text="StartTime"></asp:Label>
                <asp:TextBox ID="txtBatchStartTime" runat="server" ReadOnly="true"></asp:TextBox>
                <asp:Label ID="lblFinishTime" runat="server" Text="FinishTime"></asp:Label>
                <asp:TextBox ID="txtBatchFinishTime" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblWeighingRecord" runat="server" Text="Weighing records"></asp:Label>
                <asp:GridView ID="gvWeighingRecord" runat="server" AutoGenerateColumns="false" OnPreRender="gvWeighingRecord_PreRender">
                    <Columns>
                        <asp:BoundField DataField="StepNo" HeaderText="StepNo" />
                        <asp:BoundField DataField="MaterialNo" HeaderText="MaterialNo" />
                        <asp:BoundField DataField="PartName" HeaderText="PartName" />
                        <asp:BoundField DataField="MaterialWeight" HeaderText="SetValue" />
                        <asp:BoundField DataField="WeighingValue" HeaderText="WeighingValue" />
                        <asp:BoundField DataField="ErrorValue" HeaderText="ErrorValue" />
                        <asp:BoundField DataField="ErrorRate" HeaderText="ErrorRate(%)" />
                        <asp:BoundField DataField="WeighTime" HeaderText="WeighTime" />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <asp:Label ID="lblWeighingError" runat="server" Text="Alarms"></asp:Label>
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
                <asp:Label ID="lblProcess" runat="server" Text="Process"></asp:Label>
                <%-- gvProcess_RowCreated writes the two header rows: 5 single columns, 9 set/actual pairs, the condition --%>
                <asp:GridView ID="gvProcess" runat="server" AutoGenerateColumns="false" OnPreRender="gvProcess_PreRender" OnRowCreated="gvProcess_RowCreated">
                    <Columns>
                        <asp:BoundField DataField="ProcessSN" />
                        <asp:BoundField DataField="ProcessTypeName" />
                        <asp:BoundField DataField="StartTime" />
                        <asp:BoundField DataField="FinishTime" />
                        <asp:BoundField DataField="UseTime" />
                        <asp:BoundField DataField="Current_SetValue" />
                        <asp:BoundField DataField="Current_ActualValue" />
                        <asp:BoundField DataField="Power_SetValue" />
                        <asp:BoundField DataField="Power_ActualValue" />
                        <asp:BoundField DataField="Pressure_SetValue" />
                        <asp:BoundField DataField="Pressure_ActualValue" />
                        <asp:BoundField DataField="Speed_SetValue" />
                        <asp:BoundField DataField="Speed_ActualValue" />
                        <asp:BoundField DataField="Time_SetValue" />
                        <asp:BoundField DataField="Time_ActualValue" />
                        <asp:BoundField DataField="Temperature_SetValue" />
                        <asp:BoundField DataField="Temperature_ActualValue" />
                        <asp:BoundField DataField="TippingBucketTime_SetValue" />
                        <asp:BoundField DataField="TippingBucketTime_ActualValue" />
                        <asp:BoundField DataField="UpTime_SetValue" />
                        <asp:BoundField DataField="UpTime_ActualValue" />
                        <asp:BoundField DataField="DownTime_SetValue" />
                        <asp:BoundField DataField="DownTime_ActualValue" />
                        <asp:BoundField DataField="Condition" />
                    </Columns>
                </asp:GridView>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucMWOBatchReport ID="ucMWOBatchReport" runat="server" />
    <uc:ucMWOBatchCurveGraph ID="ucMWOBatchCurveGraph" runat="server" OnParamLange="ucMWOBatchCurveGraph_ParamLange" OnSelectBatchCurve="ucMWOBatchCurveGraph_SelectBatchCurve" />
    <uc:ucMWOBatchCurveComparison ID="ucMWOBatchCurveComparison" runat="server" OnParamLange="ucMWOBatchCurveComparison_ParamLange" OnSelectBatchCurve="ucMWOBatchCurveComparison_SelectBatchCurve" />
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
</asp:Content>
