<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucAwsFormulaEdit" %>
<div id="FormulaEditPopX" class="pop">
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblEditTitle" runat="server" Text="Edit formula"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblFormulaGroup" runat="server" Text="Formula group"></asp:Label>
                <asp:DropDownList ID="ddlFormulaGroup" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblFormulaCode0" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblFormulaName" runat="server" Text="Formula name"></asp:Label>
                <asp:TextBox ID="txtFormulaName" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
                <input type="button" value="Cancel" onclick="CloseEditDiv('FormulaEditPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
