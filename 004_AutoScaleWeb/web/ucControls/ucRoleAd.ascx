<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucRoleAd" %>
<%-- role picker of UserRoles: a double click on a role gives it to the selected user --%>
<div id="RoleAdPopX" class="pop">
    <div>
        <asp:Label ID="lblseleRoleTitle" runat="server" Text="Choose a role"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel" runat="server" OnPreRender="UpdatePanel_PreRender">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblRolesNo" runat="server" Text="Role No"></asp:Label>
                <asp:TextBox ID="txtRolessNo" runat="server"></asp:TextBox>
                <asp:LinkButton ID="lbtnRoles" runat="server" Text="Search" OnClick="lbtnUserID2_Click"></asp:LinkButton>
            </div>
            <div id="divRoleManage">
                <asp:GridView ID="gvRoleManage" runat="server" AutoGenerateColumns="false"
                    OnPreRender="gvRoleManage_PreRender" OnRowDataBound="gvRoleManage_RowDataBound" OnSelectedIndexChanged="gvRoleManage_SelectedIndexChanged">
                    <Columns>
                        <asp:BoundField DataField="RoleNo" HeaderText="RoleNo" />
                        <asp:BoundField DataField="RoleName" HeaderText="RoleName" />
                        <asp:BoundField DataField="Notes" HeaderText="Notes" />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <input type="button" value="Close" onclick="CloseEditDiv('RoleAdPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
