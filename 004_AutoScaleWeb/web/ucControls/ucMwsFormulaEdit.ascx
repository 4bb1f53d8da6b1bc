<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsFormulaEdit" %>
<div id="FoEditPopX" class="pop">
    <div>
        <asp:Label ID="lblEditTitle" runat="server" Text="Edit formula"></asp:Label>
        <a href="#" onclick="CloseEditDiv('FoEditPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelEdit" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblFormulaGroup" runat="server" Text="Formula group"></asp:Label>
                <asp:DropDownList ID="ddlFormulaGroup" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblFormulaCode0" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblFormulaName0" runat="server" Text="Formula name"></asp:Label>
                <asp:TextBox ID="txtFormulaName" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
