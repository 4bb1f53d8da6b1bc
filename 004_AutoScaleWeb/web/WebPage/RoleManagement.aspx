<%@ Page Title="Role management" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="AutoScaleWeb.WebPage.RoleManagement" %>
<%-- The grid rows select themselves by __doPostBack(grid, "Select$n") from RowDataBound, which Mono does not register for event validation. --%>
<%@ Register Src="~/ucControls/UcRoleAdd.ascx" TagPrefix="uc" TagName="UcRoleAdd" %>
<%@ Register Src="~/ucControls/ucRoleEdit.ascx" TagPrefix="uc" TagName="ucRoleEdit" %>
<%@ Register Src="~/ucControls/ucDeleteConfirm.ascx" TagPrefix="uc" TagName="ucDeleteConfirm" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Src="~/ucControls/ucGridViewPage.ascx" TagPrefix="uc" TagName="ucGridViewPage" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <script type="text/javascript">var AuthNOs = <%= Newtonsoft.Json.JsonConvert.SerializeObject(AuthNOs ?? new string[0]) %>;</script>
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblRolesNo" runat="server" Text="Role No"></asp:Label>
                <asp:TextBox ID="txtRolesNo" runat="server"></asp:TextBox>
                <asp:LinkButton ID="lbtnRolesNO" runat="server" Text="Search" OnClick="lbtnRolesNO_Click"></asp:LinkButton>
            </div>
            <div>
                <span data-pop="RoleAddPopX" data-auth="A"><asp:Label ID="lblAdd" runat="server" Text="Add"></asp:Label></span>
                <asp:Button ID="btnEdit" runat="server" Text="Edit" data-auth="E" OnClick="btnEdit_Click" CausesValidation="false" />
                <asp:Label ID="lblEdit" runat="server" CssClass="hidden"></asp:Label>
                <asp:Button ID="btnDelete" runat="server" Text="Delete" data-auth="D" OnClick="btnDelete_Click" CausesValidation="false" />
                <asp:Label ID="lblDelete" runat="server" CssClass="hidden"></asp:Label>
            </div>
            <div id="divRoleManage">
                <asp:GridView ID="gvRoleManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15"
                    DataKeyNames="RoleNo" PagerStyle-CssClass="pager"
                    OnPreRender="gvRoleManage_PreRender" OnPageIndexChanging="gvRoleManage_PageIndexChanging"
                    OnRowDataBound="gvRoleManage_RowDataBound" OnSelectedIndexChanged="gvRoleManage_SelectedIndexChanged">
                    <Columns>
                        <asp:BoundField DataField="RoleNo" HeaderText="RoleNo" />
                        <asp:BoundField DataField="RoleName" HeaderText="RoleName" />
                        <asp:BoundField DataField="Notes" HeaderText="Notes" />
                        <asp:BoundField DataField="CreateTime" HeaderText="CreateTime" />
                    </Columns>
                    <PagerTemplate>
                        <uc:ucGridViewPage ID="ucGridViewPage" runat="server" />
                    </PagerTemplate>
                </asp:GridView>
            </div>
            <%-- a dialog names itself in hideValue; EmptyBtn resets that dialog's boxes --%>
            <asp:HiddenField ID="hideValue" runat="server" />
            <asp:LinkButton ID="EmptyBtn" runat="server" CssClass="hidden" OnClick="EmptyBtn_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:UcRoleAdd ID="UcRoleAdd" runat="server" OnRoleAddMessage="UcRoleAdd_RoleAddMessage" />
    <uc:ucRoleEdit ID="ucRoleEdit" runat="server" OnEditRoleInfo="ucRoleEdit_EditRoleInfo" />
    <uc:ucDeleteConfirm ID="ucDeleteConfirm" runat="server" OnOKCompleted="ucDeleteConfirm_OKCompleted" OnCancelCompleted="ucDeleteConfirm_CancelCompleted" />
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
    <script type="text/javascript">$(function () { setBtnAddNewEvent(); });</script>
</asp:Content>
