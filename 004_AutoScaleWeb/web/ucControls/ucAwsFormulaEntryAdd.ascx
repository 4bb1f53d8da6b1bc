<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucAwsFormulaEntryAdd" %>
<div id="EntryAddPopX" class="pop">
    <asp:UpdatePanel ID="UpdatePanelAdd2" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblEntryAddTitle" runat="server" Text="Add material"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblFormulaCode0" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode0" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lbMaterialNo" runat="server" Text="Material"></asp:Label>
                <asp:DropDownList ID="ddlMaterialNo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMaterialNo_SelectedIndexChanged"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lbBucket" runat="server" Text="Bucket"></asp:Label>
                <asp:DropDownList ID="ddlBucket" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlBucket_SelectedIndexChanged"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblWeight" runat="server" Text="Weight"></asp:Label>
                <asp:TextBox ID="txtWeight" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="Button1" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
                <input type="button" value="Cancel" onclick="CloseEditDiv('EntryAddPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
