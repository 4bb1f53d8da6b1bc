<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucUserEdit" %>
<div id="UserEditPopX" class="pop">
    <div>
        <asp:Label ID="lblEditTitle" runat="server" Text="Edit user"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblUserID" runat="server" Text="User ID"></asp:Label>
                <asp:TextBox ID="txtUserID" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblUserName" runat="server" Text="User name"></asp:Label>
                <asp:TextBox ID="txtUsername" runat="server" MaxLength="50"></asp:TextBox>
            </div>
            <div>
                <%-- left empty: the password stays as it is --%>
                <asp:Label ID="lblPwd" runat="server" Text="New password"></asp:Label>
                <asp:TextBox ID="txtpwd" runat="server" TextMode="Password" MaxLength="50"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblDeptCode" runat="server" Text="Department"></asp:Label>
                <asp:TextBox ID="txtDeptcode" runat="server" MaxLength="50"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" OnClientClick="CloseEditDiv('UserEditPopX');" />
                <input type="button" value="Cancel" onclick="CloseEditDiv('UserEditPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
