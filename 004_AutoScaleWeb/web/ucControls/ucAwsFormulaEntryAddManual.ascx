<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucAwsFormulaEntryAddManual" %>
<div id="ManualAddPopX" class="pop">
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblAddManualTitle" runat="server" Text="Add manual material"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblFormulaCode0" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode0" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblMaterial" runat="server" Text="Material"></asp:Label>
                <asp:DropDownList ID="ddlMaterial" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblWt" runat="server" Text="Weight"></asp:Label>
                <asp:TextBox ID="txtWt" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
                <input type="button" value="Cancel" onclick="CloseEditDiv('ManualAddPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
