<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsPartsSearch" %>
<%-- opened by openMaterialSearch(); a double click on a row selects the material --%>
<div id="PartsSearchPopX" class="pop">
    <div>
        <asp:Label ID="lblPartsSearchTitle" runat="server" Text="Materials"></asp:Label>
        <a href="#" onclick="CloseEditDiv('PartsSearchPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server" OnPreRender="UpdatePanelAdd_PreRender">
        <ContentTemplate>
            <asp:HiddenField ID="hidMaterial" runat="server" />
            <div>
                <asp:TextBox ID="txtMaterialNo" runat="server"></asp:TextBox>
                <asp:LinkButton ID="lbtnMaterialNo" runat="server" Text="Search" OnClick="lbtnMaterialNo_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <asp:GridView ID="gvMaterial" runat="server" AutoGenerateColumns="false"
                OnRowDataBound="gvMaterial_RowDataBound" OnSelectedIndexChanged="gvMaterial_SelectedIndexChanged" OnPreRender="gvMaterial_PreRender">
                <Columns>
                    <asp:BoundField DataField="PartNo" HeaderText="Material" />
                    <asp:BoundField DataField="PartName" HeaderText="Name" />
                    <asp:BoundField DataField="ChannelType" HeaderText="Scale" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
