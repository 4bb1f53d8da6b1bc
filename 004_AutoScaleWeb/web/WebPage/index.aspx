<%@ Page Title="index" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" Inherits="AutoScaleWeb.WebPage.index" %>
<%@ MasterType VirtualPath="~/WebPage/MasterPage.master" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Src="~/ucControls/ucGridViewPage.ascx" TagPrefix="uc" TagName="ucGridViewPage" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <%-- The machine choice posts back in full: the master's menu and machine name follow it. --%>
    <div>
        <asp:Label ID="lblMachineID" runat="server" Text="Machine"></asp:Label>
        <asp:DropDownList ID="ddlMachine" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMachine_SelectedIndexChanged">
        </asp:DropDownList>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div id="divWorkOrder">
                <asp:GridView ID="gvWorkOrder" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15"
                    DataKeyNames="id,WorkOrderNo,OrderState" PagerStyle-CssClass="pager"
                    OnRowDataBound="gvWorkOrder_RowDataBound" OnPageIndexChanging="gvWorkOrder_PageIndexChanging" OnPreRender="gvWorkOrder_PreRender">
                    <Columns>
                        <asp:BoundField DataField="WorkOrderNo" HeaderText="WorkOrderNo" />
                        <asp:BoundField DataField="FormDate" HeaderText="FormDate" />
                        <asp:BoundField DataField="ProductNo" HeaderText="ProductNo" />
                        <asp:BoundField DataField="TargetBatchNum" HeaderText="TargetBatchNum" />
                        <asp:BoundField DataField="FinishBatchNum" HeaderText="FinishBatchNum" />
                        <asp:BoundField DataField="OrderWeight" HeaderText="OrderWeight(kg)" />
                        <asp:BoundField DataField="FinishWeight" HeaderText="FinishWeight(kg)" />
                        <asp:BoundField DataField="StartTime" HeaderText="StartTime" />
                        <asp:BoundField DataField="FinishTime" HeaderText="FinishTime" />
                        <asp:BoundField DataField="OrderState" HeaderText="OrderState" />
                    </Columns>
                    <PagerTemplate>
                        <uc:ucGridViewPage ID="ucGridViewPage" runat="server" />
                    </PagerTemplate>
                </asp:GridView>
            </div>
            <%-- pressed by OnbtnMess() to show the message after the page has loaded --%>
            <asp:Button ID="btnMess" runat="server" CssClass="hidden" OnClick="btnMess_Click" CausesValidation="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
</asp:Content>
