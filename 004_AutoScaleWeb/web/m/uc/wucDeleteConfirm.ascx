<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucDeleteConfirm" %>
<div id="DelConfirmPopX" class="pop">
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblTitle" runat="server" Text="Confirm"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblDelConfirmMsg" runat="server"></asp:Label>
                <asp:Label ID="lblFrmName" runat="server" CssClass="hidden"></asp:Label>
            </div>
            <div>
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" OnClientClick="CloseEditDiv('DelConfirmPopX');" CausesValidation="false" />
                <asp:Button ID="btnCanceled" runat="server" Text="Cancel" OnClick="btnCancel_Click" OnClientClick="CloseEditDiv('DelConfirmPopX');" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
