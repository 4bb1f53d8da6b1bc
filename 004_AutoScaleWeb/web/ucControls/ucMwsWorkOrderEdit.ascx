<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsWorkOrderEdit" %>
<div id="WOEditPopX" class="pop">
    <div>
        <asp:Label ID="lblWOEditTitle" runat="server" Text="Change target batches"></asp:Label>
        <a href="#" onclick="CloseEditDiv('WOEditPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblWorkOrderNo" runat="server" Text="Work order"></asp:Label>
                <asp:TextBox ID="txtWorkOrderNo" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblProductNo" runat="server" Text="Product"></asp:Label>
                <asp:TextBox ID="txtProductNo" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblOrderBatchNum" runat="server" Text="Ordered batches"></asp:Label>
                <asp:TextBox ID="txtOrderBatchNum" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblBatch" runat="server" Text="Target batches"></asp:Label>
                <asp:TextBox ID="txtBatch" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
