<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsFormulaCopy" %>
<div id="CopyPopX" class="pop">
    <div>
        <asp:Label ID="lblCopyTitle" runat="server" Text="Copy formula"></asp:Label>
        <a href="#" onclick="CloseEditDiv('CopyPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelCopy" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblFormulaCode0" runat="server" Text="Source formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode0" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblFormulaName0" runat="server" Text="Source formula name"></asp:Label>
                <asp:TextBox ID="txtFormulaName0" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lbFormulaGroup" runat="server" Text="Formula group"></asp:Label>
                <asp:DropDownList ID="ddlFormulaGroup" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblFormulaCode1" runat="server" Text="New formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblFormulaName1" runat="server" Text="New formula name"></asp:Label>
                <asp:TextBox ID="txtFormulaName" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
