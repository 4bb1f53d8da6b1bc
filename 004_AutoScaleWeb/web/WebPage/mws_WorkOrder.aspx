<%@ Page Title="mws_WorkOrder" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="AutoScaleWeb.WebPage.mws_WorkOrder" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Src="~/ucControls/ucDeleteConfirm.ascx" TagPrefix="uc" TagName="ucDeleteConfirm" %>
<%@ Register Src="~/ucControls/ucGridViewPage.ascx" TagPrefix="uc" TagName="ucGridViewPage" %>
<%@ Register Src="~/ucControls/ucWorkOrderEnd.ascx" TagPrefix="uc" TagName="ucWorkOrderEnd" %>
<%@ Register Src="~/ucControls/ucMwsWorkOrderAdd.ascx" TagPrefix="uc" TagName="ucMwsWorkOrderAdd" %>
<%@ Register Src="~/ucControls/ucMwsWorkOrderEdit.ascx" TagPrefix="uc" TagName="ucMwsWorkOrderEdit" %>
<%@ Register Src="~/ucControls/ucMwsWorkOrderModSort.ascx" TagPrefix="uc" TagName="ucMwsWorkOrderModSort" %>
<%@ Register Src="~/ucControls/ucMwsWorkOrderProcess.ascx" TagPrefix="uc" TagName="ucMwsWorkOrderProcess" %>
<%@ Register Src="~/ucControls/ucMwsFormulaGarameter.ascx" TagPrefix="uc" TagName="ucMwsFormulaGarameter" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <%-- the user's toolbar rights of this menu (?ID=), read by ShowAuth() --%>
    <script type="text/javascript">var AuthNOs = <%= Newtonsoft.Json.JsonConvert.SerializeObject(AuthNOs ?? new string[0]) %>;</script>
    <asp:UpdatePanel ID="UpdatePanelWork" runat="server">
        <ContentTemplate>
            <%-- EmptyBtn: clears the add dialog, or (hideValue = WorkOrderModBatch) resets the batch dialog --%>
            <asp:HiddenField ID="hideValue" runat="server" />
            <asp:LinkButton ID="EmptyBtn" runat="server" CssClass="hidden" OnClick="EmptyBtn_Click" CausesValidation="false"></asp:LinkButton>
            <%-- pressed by ShowMessageBtn() to show the message after the page has loaded --%>
            <asp:LinkButton ID="btnMessage" runat="server" CssClass="hidden" OnClick="btnMessage_Click" CausesValidation="false"></asp:LinkButton>
            <div>
                <asp:Label ID="lblProductNo" runat="server" Text="Product"></asp:Label>
                <asp:TextBox ID="txtProductNo" runat="server"></asp:TextBox>
                <asp:Label ID="lblOrderDateFrom" runat="server" Text="From"></asp:Label>
                <asp:TextBox ID="txtOrderDateFrom" runat="server"></asp:TextBox>
                <asp:Label ID="lblOrderDateTo" runat="server" Text="To"></asp:Label>
                <asp:TextBox ID="txtOrderDateTo" runat="server"></asp:TextBox>
                <asp:Label ID="lblOrderState" runat="server" Text="State"></asp:Label>
                <asp:CheckBox ID="chkUnProd" runat="server" Text="Not started" />
                <asp:CheckBox ID="chkProding" runat="server" Text="Running" />
                <asp:CheckBox ID="chkProdEnd" runat="server" Text="Finished" />
                <asp:Button ID="btnSearch_S" runat="server" Text="Search" OnClick="btnSearch_S_Click" CausesValidation="false" />
                <asp:LinkButton ID="lnkSearch_S" runat="server" Text="Refresh" OnClick="lnkSearch_S_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <%-- toolbar: a caption (label) for each action, pressing its hidden button or opening its dialog; data-auth names the right it needs --%>
            <div>
                <a href="#" data-auth="A" onclick="aswEl('hideValue').val('WorkOrderAdd');aswClick('EmptyBtn');ShowDiv('WOAddPopX');return false;">
                    <asp:Label ID="lblWoAdd" runat="server" Text="Add"></asp:Label></a>
                <span data-auth="D">
                    <asp:Button ID="btnDelete" runat="server" CssClass="hidden" OnClick="btnDelete_Click" CausesValidation="false" />
                    <asp:Label ID="lblWODelete" runat="server" AssociatedControlID="btnDelete" Text="Delete"></asp:Label></span>
                <span data-auth="E">
                    <asp:LinkButton ID="btnWOModBatch" runat="server" OnClick="btnWOModBatch_Click" OnClientClick="aswEl('hideValue').val('WorkOrderModBatch');" CausesValidation="false">
                        <asp:Label ID="lblModBatch" runat="server" Text="Change batches"></asp:Label></asp:LinkButton></span>
                <a href="#" data-auth="E" onclick="ShowDiv('WOModSortPopX');return false;">
                    <asp:Label ID="lblModSort" runat="server" Text="Order queue"></asp:Label></a>
                <span>
                    <asp:Button ID="btnWOselect" runat="server" CssClass="hidden" OnClick="btnWOselect_Click" CausesValidation="false" />
                    <asp:Label ID="lblFormula" runat="server" AssociatedControlID="btnWOselect" Text="Formula"></asp:Label></span>
                <span data-auth="E">
                    <asp:Button ID="btnWOEnd" runat="server" CssClass="hidden" OnClick="btnWOEnd_Click" CausesValidation="false" />
                    <asp:Label ID="lblWoEnd" runat="server" AssociatedControlID="btnWOEnd" Text="End"></asp:Label></span>
                <span>
                    <asp:Button ID="btnSearchProcess" runat="server" CssClass="hidden" OnClick="btnSearchProcess_Click" CausesValidation="false" />
                    <asp:Label ID="lblProcess" runat="server" AssociatedControlID="btnSearchProcess" Text="Process"></asp:Label></span>
            </div>
            <%-- the code reads cell 0 (work order), 2 (product), 3 (target batches) and the label OrderBatchNum of the selected row --%>
            <div id="divWorkOrder">
                <asp:GridView ID="gvWorkOrder" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15"
                    DataKeyNames="id,WorkOrderNo,OrderState" PagerStyle-CssClass="pager"
                    OnRowDataBound="gvWorkOrder_RowDataBound" OnPageIndexChanging="gvWorkOrder_PageIndexChanging" OnPreRender="gvWorkOrder_PreRender"
                    OnSelectedIndexChanged="gvWorkOrder_SelectedIndexChanged" OnRowCommand="gvWorkOrder_RowCommand">
                    <SelectedRowStyle CssClass="selected" />
                    <Columns>
                        <asp:BoundField DataField="WorkOrderNo" HeaderText="WorkOrderNo" />
                        <asp:BoundField DataField="FormDate" HeaderText="FormDate" />
                        <asp:BoundField DataField="ProductNo" HeaderText="ProductNo" />
                        <asp:BoundField DataField="TargetBatchNum" HeaderText="TargetBatchNum" />
                        <asp:TemplateField HeaderText="OrderBatchNum">
                            <ItemTemplate>
                                <asp:Label ID="OrderBatchNum" runat="server" Text='<%# Eval("OrderBatchNum") %>'></asp:Label>
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:BoundField DataField="FinishBatchNum" HeaderText="FinishBatchNum" />
                        <asp:BoundField DataField="LineID" HeaderText="Line" />
                        <asp:BoundField DataField="OrderWeight" HeaderText="OrderWeight(kg)" />
                        <asp:BoundField DataField="FinishWeight" HeaderText="FinishWeight(kg)" />
                        <asp:BoundField DataField="StartTime" HeaderText="StartTime" />
                        <asp:BoundField DataField="FinishTime" HeaderText="FinishTime" />
                        <asp:BoundField DataField="OrderState" HeaderText="OrderState" />
                        <asp:TemplateField>
                            <ItemTemplate>
                                <asp:LinkButton ID="lbtnProductView" runat="server" Text="Formula" CommandName="ProductView" CausesValidation="false"></asp:LinkButton>
                            </ItemTemplate>
                        </asp:TemplateField>
                    </Columns>
                    <PagerTemplate>
                        <uc:ucGridViewPage ID="ucGridViewPage" runat="server" />
                    </PagerTemplate>
                </asp:GridView>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucMwsWorkOrderAdd ID="ucMwsWorkOrderAdd" runat="server" OnWoAddSave="ucMwsWorkOrderAdd_WoAddSave" OnFormulaEntry="ucMwsWorkOrderAdd_FormulaEntry"
        OnFormulaCodeSelect="ucMwsWorkOrderAdd_FormulaCodeSelect" OnWoFormulaGroup="ucMwsWorkOrderAdd_WoFormulaGroup" />
    <uc:ucMwsWorkOrderEdit ID="ucMwsWorkOrderEdit" runat="server" OnWoEditSave="ucMwsWorkOrderEdit_WoEditSave" />
    <uc:ucMwsWorkOrderModSort ID="ucMwsWorkOrderModSort" runat="server" OnWoFormulaSort="ucMwsWorkOrderModSort_WoFormulaSort" OnWoFormulaModSort="ucAwsWorkOrderModSort_MoFormulaModSort" />
    <uc:ucMwsWorkOrderProcess ID="ucMwsWorkOrderProcess" runat="server" />
    <uc:ucMwsFormulaGarameter ID="ucMwsFormulaGarameter" runat="server" />
    <uc:ucDeleteConfirm ID="ucDeleteConfirm" runat="server" OnOKCompleted="ucDeleteConfirm_OKCompleted" OnCancelCompleted="ucDeleteConfirm_CancelCompleted" />
    <uc:ucWorkOrderEnd ID="ucWorkOrderEnd" runat="server" OnOKCompleted="ucWorkOrderEnd_OKCompleted" OnCancelCompleted="Unnamed_CancelCompleted" />
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
</asp:Content>
