<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.WebUserControl1" %>
<%-- intelligent-mode entry edit (weight and tolerance only), hosted as ucAwsFormulaEntryEditIntelligentMode --%>
<div id="EntryEditIMPopX" class="pop">
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblEntryEditTitle" runat="server" Text="Edit material"></asp:Label>
                <asp:HiddenField ID="hidEntryID" runat="server" />
                <asp:HiddenField ID="hidParamID" runat="server" />
            </div>
            <div>
                <asp:Label ID="lblWeight" runat="server" Text="Weight"></asp:Label>
                <asp:TextBox ID="txtWeight" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label>
                <asp:TextBox ID="txtTolerance" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
                <input type="button" value="Cancel" onclick="CloseEditDiv('EntryEditIMPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
