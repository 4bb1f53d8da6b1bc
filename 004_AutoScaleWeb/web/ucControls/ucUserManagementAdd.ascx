<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucUserManagementAdd" %>
<div id="UserAddPopX" class="pop">
    <div>
        <asp:Label ID="lbladdTitle" runat="server" Text="Add user"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblUserID" runat="server" Text="User ID"></asp:Label>
                <asp:TextBox ID="txtUserID" runat="server" MaxLength="50"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblUserName" runat="server" Text="User name"></asp:Label>
                <asp:TextBox ID="txtUsername" runat="server" MaxLength="50"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblPwd" runat="server" Text="Password"></asp:Label>
                <asp:TextBox ID="txtpwd" runat="server" TextMode="Password" MaxLength="50"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblDeptCode" runat="server" Text="Department"></asp:Label>
                <asp:TextBox ID="txtDeptcode" runat="server" MaxLength="50"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" OnClientClick="CloseEditDiv('UserAddPopX');" />
                <input type="button" value="Cancel" onclick="CloseEditDiv('UserAddPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
