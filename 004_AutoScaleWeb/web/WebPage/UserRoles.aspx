<%@ Page Title="User roles" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="AutoScaleWeb.WebPage.UserRoles" %>
<%-- The grid rows select themselves by __doPostBack(grid, "Select$n") from RowDataBound, which Mono does not register for event validation. --%>
<%@ Register Src="~/ucControls/ucRoleAd.ascx" TagPrefix="uc" TagName="ucRoleAd" %>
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
            <div id="divUserInfo">
                <asp:GridView ID="gvUserManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15"
                    DataKeyNames="UserID" PagerStyle-CssClass="pager"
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
            <div>
                <%-- opens the role picker; EmptyBtn clears its search first --%>
                <span data-pop="RoleAdPopX" data-auth="A" onclick="aswClick('EmptyBtn');"><asp:Label ID="lblAdd" runat="server" Text="Add role"></asp:Label></span>
                <asp:Button ID="btnDelete" runat="server" Text="Remove role" data-auth="D" OnClick="btnDelete_Click" CausesValidation="false" />
                <asp:Label ID="lblDelete" runat="server" CssClass="hidden"></asp:Label>
                <asp:LinkButton ID="EmptyBtn" runat="server" CssClass="hidden" OnClick="EmptyBtn_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <div>
                <asp:GridView ID="gvRoleManage" runat="server" AutoGenerateColumns="false" DataKeyNames="RoleNo"
                    OnPreRender="gvRoleManage_PreRender" OnRowDataBound="gvRoleManage_RowDataBound" OnSelectedIndexChanged="gvRoleManage_SelectedIndexChanged">
                    <Columns>
                        <asp:BoundField DataField="RoleNo" HeaderText="RoleNo" />
                        <asp:BoundField DataField="RoleName" HeaderText="RoleName" />
                        <asp:BoundField DataField="Notes" HeaderText="Notes" />
                    </Columns>
                </asp:GridView>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucRoleAd ID="ucUserRoleAdd" runat="server" OnUserRolesAdd="ucUserRoleAdd_UserRolesAdd" OnselectRoles="ucUserRoleAdd_selectRoles" />
    <uc:ucDeleteConfirm ID="ucDeleteConfirm" runat="server" OnOKCompleted="ucDeleteConfirm_OKCompleted" OnCancelCompleted="ucDeleteConfirm_CancelCompleted" />
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
    <script type="text/javascript">$(function () { setBtnAddNewEvent(); });</script>
</asp:Content>
