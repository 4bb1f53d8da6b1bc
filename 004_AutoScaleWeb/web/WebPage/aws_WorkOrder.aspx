<%@ Page Title="AWS work orders" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="AutoScaleWeb.WebPage.aws_WorkOrder" %>
<%@ Register Src="~/ucControls/ucAwsWorkOrderAdd.ascx" TagPrefix="uc" TagName="ucAwsWorkOrderAdd" %>
<%@ Register Src="~/ucControls/ucAwsWorkOrderEdit.ascx" TagPrefix="uc" TagName="ucAwsWorkOrderEdit" %>
<%@ Register Src="~/ucControls/ucAwsWorkOrderModSort.ascx" TagPrefix="uc" TagName="ucAwsWorkOrderModSort" %>
<%@ Register Src="~/ucControls/ucAwsWorkOrderFormula.ascx" TagPrefix="uc" TagName="ucAwsWorkOrderFormula" %>
<%@ Register Src="~/ucControls/ucDeleteConfirm.ascx" TagPrefix="uc" TagName="ucDeleteConfirm" %>
<%@ Register Src="~/ucControls/ucWorkOrderEnd.ascx" TagPrefix="uc" TagName="ucWorkOrderEnd" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Src="~/ucControls/ucGridViewPage.ascx" TagPrefix="uc" TagName="ucGridViewPage" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <%-- the user's toolbar rights of this menu (?ID=), read by ShowAuth() --%>
    <script type="text/javascript">var AuthNOs = <%= Newtonsoft.Json.JsonConvert.SerializeObject(AuthNOs ?? new string[0]) %>;</script>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <%-- helpers: lnkSearch_S re-reads the list, EmptyBtn clears the dialog named by hideValue, btnMessage shows the message (ShowMessageBtn) --%>
            <asp:LinkButton ID="lnkSearch_S" runat="server" CssClass="hidden" OnClick="lnkSearch_S_Click" CausesValidation="false"></asp:LinkButton>
            <asp:LinkButton ID="EmptyBtn" runat="server" CssClass="hidden" OnClick="EmptyBtn_Click" CausesValidation="false"></asp:LinkButton>
            <asp:HiddenField ID="hideValue" runat="server" />
            <asp:LinkButton ID="btnMessage" runat="server" CssClass="hidden" OnClick="btnMessage_Click" CausesValidation="false"></asp:LinkButton>
            <div>
                <asp:Label ID="lblProductNo" runat="server" Text="Product"></asp:Label>
                <asp:TextBox ID="txtProductNo" runat="server"></asp:TextBox>
                <asp:Label ID="lblOrderDateFrom" runat="server" Text="Order date from"></asp:Label>
                <asp:TextBox ID="txtOrderDateFrom" runat="server" CssClass="txt-readonly"></asp:TextBox>
                <asp:Label ID="lblOrderDateTo" runat="server" Text="to"></asp:Label>
                <asp:TextBox ID="txtOrderDateTo" runat="server" CssClass="txt-readonly"></asp:TextBox>
                <asp:Label ID="lblOrderState" runat="server" Text="State"></asp:Label>
                <asp:CheckBox ID="chkUnProd" runat="server" Text="Not started" />
                <asp:CheckBox ID="chkProding" runat="server" Text="Running" />
                <asp:CheckBox ID="chkProdEnd" runat="server" Text="Finished" />
                <asp:Button ID="btnSearch_S" runat="server" Text="Search" OnClick="btnSearch_S_Click" CausesValidation="false" />
            </div>
            <%-- toolbar: a caption (label) for each action; data-auth names the right it needs --%>
            <div>
                <a href="#" data-auth="A" onclick="aswEl('hideValue').val('WorkOrderAdd');ShowDiv('WOAddPopX');aswClick('EmptyBtn');return false;">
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
            </div>
            <%-- a click on a row selects the order the toolbar acts on --%>
            <div id="divWorkOrder">
                <asp:GridView ID="gvWorkOrder" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15"
                    DataKeyNames="id,WorkOrderNo,OrderState" PagerStyle-CssClass="pager"
                    OnPreRender="gvWorkOrder_PreRender" OnPageIndexChanging="gvWorkOrder_PageIndexChanging"
                    OnRowDataBound="gvWorkOrder_RowDataBound" OnSelectedIndexChanged="gvWorkOrder_SelectedIndexChanged">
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
                        <asp:BoundField DataField="OrderWeight" HeaderText="OrderWeight(g)" />
                        <asp:BoundField DataField="FinishWeight" HeaderText="FinishWeight(g)" />
                        <asp:BoundField DataField="StartTime" HeaderText="StartTime" />
                        <asp:BoundField DataField="FinishTime" HeaderText="FinishTime" />
                        <asp:BoundField DataField="OrderState" HeaderText="OrderState" />
                    </Columns>
                    <SelectedRowStyle CssClass="selected" />
                    <PagerTemplate>
                        <uc:ucGridViewPage ID="ucGridViewPage" runat="server" />
                    </PagerTemplate>
                </asp:GridView>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucAwsWorkOrderAdd ID="ucAwsWorkOrderAdd" runat="server" OnWoAddSave="ucAwsWorkOrderAdd_WoAddSave" OnWoFormulaGroup="ucAwsWorkOrderAdd_WoFormulaGroup"
        OnFormulaEntry="ucAwsWorkOrderAdd_FormulaEntry" OnFormulaCodeSelect="ucAwsWorkOrderAdd_FormulaCodeSelect" />
    <uc:ucAwsWorkOrderEdit ID="ucAwsWorkOrderEdit" runat="server" OnWoBatchEditSave="ucAwsWorkOrderEdit_WoBatchEditSave" />
    <uc:ucAwsWorkOrderModSort ID="ucAwsWorkOrderModSort" runat="server" OnWoFormulaSort="ucAwsWorkOrderModSort_WoFormulaSort" OnWoFormulaModSort="ucAwsWorkOrderModSort_WoFormulaModSort" />
    <uc:ucAwsWorkOrderFormula ID="ucAwsWorkOrderFormula" runat="server" />
    <uc:ucDeleteConfirm ID="ucDeleteConfirm" runat="server" OnOKCompleted="ucDeleteConfirm_OKCompleted" OnCancelCompleted="ucDeleteConfirm_CancelCompleted" />
    <uc:ucWorkOrderEnd ID="ucWorkOrderEnd" runat="server" OnOKCompleted="ucWorkOrderEnd_OKCompleted" OnCancelCompleted="ucWorkOrderEnd_CancelCompleted" />
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
</asp:Content>
