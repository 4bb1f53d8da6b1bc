<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMessageInfo" %>
<div id="MessagePopX" class="pop">
    <asp:UpdatePanel ID="UpdatePanelEnd" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblMessageTit" runat="server" Text="Message"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblMessage" runat="server"></asp:Label>
            </div>
            <div>
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnCancel_Click" OnClientClick="CloseEditDiv('MessagePopX');" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
