<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsFormulaAdd" %>
<%-- shown by the toolbar (data-pop); mws_Formula closes it by its client id cphPageBody_ucMwsFormulaAdd_EditPopX --%>
<div id="EditPopX" runat="server" class="pop">
    <div>
        <asp:Label ID="lblAddTitle" runat="server" Text="Add formula"></asp:Label>
        <a href="#" onclick="CloseEditDiv('EditPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelMAdd" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblFormulaGroup" runat="server" Text="Formula group"></asp:Label>
                <asp:DropDownList ID="ddlFormulaGroup" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblFormulaCode0" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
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
