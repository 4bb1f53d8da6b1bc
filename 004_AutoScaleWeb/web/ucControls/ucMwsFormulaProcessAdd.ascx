<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsFormulaProcessAdd" %>
<%-- the step goes after the selected process step (at the end when none is selected) --%>
<div id="ProcessAddPopX" class="pop">
    <div>
        <asp:Label ID="lblProcessAddTitle" runat="server" Text="Add process step"></asp:Label>
        <a href="#" onclick="CloseEditDiv('ProcessAddPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelProcess" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblAction" runat="server" Text="Action"></asp:Label>
                <asp:DropDownList ID="ddlAction" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
