<%@ Page Title="User management" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="AutoScaleWeb.WebPage.UserManagement" %>
<%-- The grid rows select themselves by __doPostBack(grid, "Select$n") from RowDataBound, which Mono does not register for event validation. --%>
<%@ Register Src="~/ucControls/ucUserManagementAdd.ascx" TagPrefix="uc" TagName="ucUserManagementAdd" %>
<%@ Register Src="~/ucControls/ucUserEdit.ascx" TagPrefix="uc" TagName="ucUserEdit" %>
<%@ Register Src="~/ucControls/ucResetPwd.ascx" TagPrefix="uc" TagName="ucResetPwd" %>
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
                <asp:Label ID="lblUserID" runat="server" Text="User ID"></asp:Label>
                <asp:TextBox ID="txtUserID" runat="server"></asp:TextBox>
                <asp:LinkButton ID="lbtnUserID" runat="server" Text="Search" OnClick="lbtnUserID_Click"></asp:LinkButton>
            </div>
            <div>
                <span data-pop="UserAddPopX" data-auth="A"><asp:Label ID="lblAdd" runat="server" Text="Add"></asp:Label></span>
                <asp:Button ID="btnEdit" runat="server" Text="Edit" data-auth="E" OnClick="btnEdit_Click" CausesValidation="false" />
                <asp:Button ID="btnResetPwd" runat="server" Text="Reset password" data-auth="E" OnClick="btnResetPwd_Click" CausesValidation="false" />
                <asp:Button ID="btnDelete" runat="server" Text="Delete" data-auth="D" OnClick="btnDelete_Click" CausesValidation="false" />
            </div>
            <div id="divUserManage">
                <asp:GridView ID="gvUserManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15"
                    DataKeyNames="UserID,Barcode" PagerStyle-CssClass="pager"
                    OnPreRender="gvUserManage_PreRender" OnPageIndexChanging="gvUserManage_PageIndexChanging"
                    OnRowDataBound="gvUserManage_RowDataBound" OnSelectedIndexChanged="gvUserManage_SelectedIndexChanged">
                    <Columns>
                        <asp:BoundField DataField="UserID" HeaderText="UserID" />
                        <asp:BoundField DataField="UserName" HeaderText="UserName" />
                        <asp:BoundField DataField="DeptCode" HeaderText="DeptCode" />
                        <asp:BoundField DataField="CreateTime" HeaderText="CreateTime" />
                    </Columns>
                    <PagerTemplate>
                        <uc:ucGridViewPage ID="ucGridViewPage" runat="server" />
                    </PagerTemplate>
                </asp:GridView>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucUserManagementAdd ID="ucUserManagementAdd" runat="server" OnUserAddMessag="ucUserManagementAdd_UserAddMessag" />
    <uc:ucUserEdit ID="ucUserEdit" runat="server" OnUserEdit="ucUserEdit_UserEdit" />
    <uc:ucResetPwd ID="ucResetPwd" runat="server" OnOKResretPwd="ucResetPwd_OKResretPwd" OnCancelResetPwd="ucResetPwd_CancelResetPwd" />
    <uc:ucDeleteConfirm ID="ucDeleteConfirm" runat="server" OnOKCompleted="ucDeleteConfirm_OKCompleted" OnCancelCompleted="ucDeleteConfirm_CancelCompleted" />
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
    <script type="text/javascript">$(function () { setBtnAddNewEvent(); });</script>
</asp:Content>
