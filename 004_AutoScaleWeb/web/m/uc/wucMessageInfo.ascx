<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucMessageInfo" %>
<div id="MessagePopX" class="pop">
    <asp:UpdatePanel ID="UpdatePanelEnd" runat="server">
        <ContentTemplate>
            <div>
                <img id="imgsrc" runat="server" alt="" />
                <asp:Label ID="lblMessageTit" runat="server" Text="Message"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblMessage" runat="server"></asp:Label>
                <%-- client id of the box to select after the message (lblClientIDTxt) --%>
                <asp:Label ID="lblClientID" runat="server" CssClass="hidden"></asp:Label>
            </div>
            <div>
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnCancel_Click" OnClientClick="CloseEditDiv('MessagePopX');" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
