<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucAwsFormulaEntryEdit" %>
<div id="EntryEditPopX" class="pop">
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
                <asp:Label ID="lblSpeed2" runat="server" Text="Speed 2"></asp:Label>
                <asp:TextBox ID="txtSpeed2" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblSpeed3" runat="server" Text="Speed 3"></asp:Label>
                <asp:TextBox ID="txtSpeed3" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblInch" runat="server" Text="Inching"></asp:Label>
                <asp:TextBox ID="txtInch" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblFall" runat="server" Text="Drop difference"></asp:Label>
                <asp:TextBox ID="txtFall" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label>
                <asp:TextBox ID="txtTolerance" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
                <input type="button" value="Cancel" onclick="CloseEditDiv('EntryEditPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
