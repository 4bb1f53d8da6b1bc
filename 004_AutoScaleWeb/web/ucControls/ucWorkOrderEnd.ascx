<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucWorkOrderEnd" %>
<div id="OrderEndPopX" class="pop">
    <asp:UpdatePanel ID="UpdatePanelEnd" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblOrderEndMsg" runat="server"></asp:Label>
            </div>
            <div>
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" OnClientClick="CloseEditDiv('OrderEndPopX');" CausesValidation="false" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" OnClientClick="CloseEditDiv('OrderEndPopX');" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
