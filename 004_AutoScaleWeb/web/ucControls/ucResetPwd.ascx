<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucResetPwd" %>
<div id="ResetPwdPopX" class="pop">
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblRPwdTitle" runat="server" Text="Reset password"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblResetPwdMsg" runat="server" Text="Reset the password of the selected user to 1234?"></asp:Label>
            </div>
            <div>
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" OnClientClick="CloseEditDiv('ResetPwdPopX');" CausesValidation="false" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" OnClientClick="CloseEditDiv('ResetPwdPopX');" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
