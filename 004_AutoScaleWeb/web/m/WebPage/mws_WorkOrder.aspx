<%@ Page Title="mws_WorkOrder" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_WorkOrder" %>
<%@ Register Src="~/m/uc/wucWorkOrderFilter.ascx" TagPrefix="uc" TagName="wucWorkOrderFilter" %>
<%@ Register Src="~/m/uc/wucWorkOrderModBatch.ascx" TagPrefix="uc" TagName="wucWorkOrderModBatch" %>
<%@ Register Src="~/m/uc/wucMWorkOrderParams.ascx" TagPrefix="uc" TagName="wucMWorkOrderParams" %>
<%@ Register Src="~/m/uc/wucFormulaProcess.ascx" TagPrefix="uc" TagName="wucFormulaProcess" %>
<%@ Register Src="~/m/uc/wucDeleteConfirm.ascx" TagPrefix="uc" TagName="wucDeleteConfirm" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <asp:Label ID="lblWorkOrderManagement" runat="server" Text="Work orders"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <button id="btnAddNew" runat="server" type="button" onserverclick="btnAddNew_ServerClick"><asp:Label ID="lblAddNew" runat="server" Text="Add"></asp:Label></button>
                <button id="btnSort" runat="server" type="button" onserverclick="btnSort_ServerClick"><asp:Label ID="lblSort" runat="server" Text="Queue"></asp:Label></button>
                <a href="#" onclick="ShowDivAfterResponse('divFilter','divMask');return false;"><asp:Label ID="lblFilter" runat="server" Text="Filter"></asp:Label></a>
            </div>
            <%-- the buttons carry the work order no. (CommandArgument); btnModify reads lblTargetBatch and hfWorkOrderID of its card --%>
            <asp:Repeater ID="RptWorkOrder" runat="server">
                <ItemTemplate>
                    <div class="item" data-state='<%# Eval("OrderState") %>'>
                        <div class="item-title">
                            <asp:Label ID="lblWorkOrderNo" runat="server" Text="WorkOrderNo"></asp:Label>
                            <%# Eval("WorkOrderNo") %>
                            <asp:Label ID="lblProductNo" runat="server" Text="ProductNo"></asp:Label>
                            <%# Eval("ProductNo") %>
                            <asp:HiddenField ID="hfWorkOrderID" runat="server" Value='<%# Eval("id") %>' />
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblFormDate" runat="server" Text="FormDate"></asp:Label> <%# Eval("FormDate") %></div>
                            <div><asp:Label ID="lblTargetBatchNum" runat="server" Text="TargetBatchNum"></asp:Label> <asp:Label ID="lblTargetBatch" runat="server" Text='<%# Eval("TargetBatchNum") %>'></asp:Label></div>
                            <div><asp:Label ID="lblFinishBatchNum" runat="server" Text="FinishBatchNum"></asp:Label> <%# Eval("FinishBatchNum") %></div>
                            <div><asp:Label ID="lblOrderWeight" runat="server" Text="OrderWeight(kg)"></asp:Label> <%# Eval("OrderWeight") %></div>
                            <div><asp:Label ID="lblFinishWeight" runat="server" Text="FinishWeight(kg)"></asp:Label> <%# Eval("FinishWeight") %></div>
                            <div><asp:Label ID="lblStartTime" runat="server" Text="StartTime"></asp:Label> <%# Eval("StartTime") %></div>
                            <div><asp:Label ID="lblOrderState" runat="server" Text="OrderState"></asp:Label> <%# Eval("OrderState") %></div>
                            <div>
                                <asp:Button ID="btnModify" runat="server" Text="Batches" CommandArgument='<%# Eval("WorkOrderNo") %>' OnClick="btnModify_Click" CausesValidation="false" />
                                <asp:Button ID="btnEnty" runat="server" Text="Formula" CommandArgument='<%# Eval("WorkOrderNo") %>' OnClick="btnEnty_Click" CausesValidation="false" />
                                <asp:Button ID="btnProcess" runat="server" Text="Process" CommandArgument='<%# Eval("WorkOrderNo") %>' OnClick="btnProcess_Click" CausesValidation="false" />
                                <asp:Button ID="btnlWoEnd" runat="server" Text="End" CommandArgument='<%# Eval("WorkOrderNo") %>' OnClick="btnlWoEnd_Click" CausesValidation="false" />
                                <asp:Button ID="btnDelete" runat="server" Text="Delete" CssClass="delete-link" CommandArgument='<%# Eval("WorkOrderNo") %>' OnClick="btnDelete_Click" CausesValidation="false" />
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucWorkOrderFilter ID="wucWorkOrderFilter" runat="server" OnQuery="wucWorkOrderFilter_Query" />
    <uc:wucWorkOrderModBatch ID="wucWorkOrderModBatch" runat="server" OnBatchModificationSave="wucWorkOrderModBatch_BatchModificationSave" />
    <uc:wucMWorkOrderParams ID="wucMWorkOrderParams" runat="server" OnMRptBindCompleted="wucMWorkOrderParams_MRptBindCompleted" />
    <uc:wucFormulaProcess ID="wucFormulaProcess" runat="server" OnRptBindCompleted="wucFormulaProcess_RptBindCompleted" />
    <uc:wucDeleteConfirm ID="wucDeleteConfirm" runat="server" OnOKCompleted="wucDeleteConfirm_OKCompleted" OnCancelCompleted="wucDeleteConfirm_CancelCompleted" />
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
