<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsFormulaEntryAdd" %>
<div id="EntryAddPopX" class="pop">
    <div>
        <asp:Label ID="lblEntryAddTitle" runat="server" Text="Add material"></asp:Label>
        <a href="#" onclick="CloseEditDiv('EntryAddPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="hidlistchanneltype" runat="server" />
            <asp:HiddenField ID="hidpartclass" runat="server" />
            <div>
                <asp:Label ID="lblFormulaCode0" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblMaterialNo" runat="server" Text="Material"></asp:Label>
                <asp:TextBox ID="txtMaterialNo" runat="server"></asp:TextBox>
                <%-- the scales of a typed material --%>
                <asp:LinkButton ID="lbtnMaterialNo" runat="server" Text="Scales" OnClick="lbtnMaterialNo_Click" CausesValidation="false"></asp:LinkButton>
                <asp:Button ID="btnMaterialSelect" runat="server" Text="..." OnClick="btnMaterialSelect_Click" CausesValidation="false" />
            </div>
            <div>
                <asp:Label ID="lblScaleNo" runat="server" Text="Scale"></asp:Label>
                <asp:DropDownList ID="ddlScaleNo" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Label ID="lblWt" runat="server" Text="Weight(kg)"></asp:Label>
                <asp:TextBox ID="txtWt" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="Label1" runat="server" Text="Step"></asp:Label>
                <asp:DropDownList ID="ddlStepNo" runat="server"></asp:DropDownList>
            </div>
            <div>
                <asp:Button ID="Button1" runat="server" Text="Save" OnClick="Button1_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
