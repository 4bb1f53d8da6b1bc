<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsFormulaEntryEdit" %>
<div id="EntryEditPopX" class="pop">
    <div>
        <asp:Label ID="lblEntyEditTitle" runat="server" Text="Edit material"></asp:Label>
        <a href="#" onclick="CloseEditDiv('EntryEditPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelEdit" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lbScaleNo" runat="server" Text="Scale"></asp:Label>
                <asp:TextBox ID="txtScaleNo" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblStepNo" runat="server" Text="Step"></asp:Label>
                <asp:TextBox ID="txtStepNo" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblWeight" runat="server" Text="Weight(kg)"></asp:Label>
                <asp:TextBox ID="txtWeight" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblSpeed1" runat="server" Text="Speed 1"></asp:Label>
                <asp:TextBox ID="txtSpeed1" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblDropDiff" runat="server" Text="Drop"></asp:Label>
                <asp:TextBox ID="txtDropDiff" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label>
                <asp:TextBox ID="txtTolerance" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblInch" runat="server" Text="Inching"></asp:Label>
                <asp:TextBox ID="txtInch" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblWeighingSequenceNo" runat="server" Text="Weighing sequence no."></asp:Label>
                <asp:TextBox ID="txtWeighingSequenceNo" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
