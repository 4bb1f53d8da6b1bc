<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucRoleEdit" %>
<div id="RoleEditPopX" class="pop">
    <div>
        <asp:Label ID="lblRoleEditTitle" runat="server" Text="Edit role"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblRoleNo" runat="server" Text="Role No"></asp:Label>
                <asp:TextBox ID="txtRoleNo" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblRoleName" runat="server" Text="Role name"></asp:Label>
                <asp:TextBox ID="txtRolename" runat="server" MaxLength="50"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblNotes" runat="server" Text="Notes"></asp:Label>
                <asp:TextBox ID="txtNotes" runat="server" MaxLength="200"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" OnClientClick="CloseEditDiv('RoleEditPopX');" />
                <input type="button" value="Cancel" onclick="CloseEditDiv('RoleEditPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
