<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsFormulaProcessEdit" %>
<div id="ProcessEditPopX" class="pop">
    <div>
        <asp:Label ID="lblProcessEditTitle" runat="server" Text="Edit process step"></asp:Label>
        <a href="#" onclick="CloseEditDiv('ProcessEditPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelPEdit" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblClosingConditions" runat="server" Text="Closing condition"></asp:Label>
                <asp:DropDownList ID="ddlClosingCondition" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblMixingTime" runat="server" Text="Mixing time(s)"></asp:Label>
                <asp:TextBox ID="txtMixingTime" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblMixingTemp" runat="server" Text="Mixing temperature"></asp:Label>
                <asp:TextBox ID="txtMixingTemp" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblRotateSpeed" runat="server" Text="Rotor speed"></asp:Label>
                <asp:TextBox ID="txtRotateSpeed" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblPressure" runat="server" Text="Ram pressure"></asp:Label>
                <asp:TextBox ID="txtPressure" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblTurningTimes" runat="server" Text="Turning times"></asp:Label>
                <asp:TextBox ID="txtTurningTimes" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblRisingTime" runat="server" Text="Rising time(s)"></asp:Label>
                <asp:TextBox ID="txtRisingTime" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblFallingTime" runat="server" Text="Falling time(s)"></asp:Label>
                <asp:TextBox ID="txtFallingTime" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
