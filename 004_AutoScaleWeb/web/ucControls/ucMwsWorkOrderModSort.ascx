<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsWorkOrderModSort" %>
<div id="WOModSortPopX" class="pop">
    <div>
        <asp:Label ID="lblWOModSortTitle" runat="server" Text="Work order queue"></asp:Label>
        <a href="#" onclick="CloseEditDiv('WOModSortPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelModSort" runat="server">
        <ContentTemplate>
            <div>
                <asp:GridView ID="gvWorkOrder" runat="server" AutoGenerateColumns="false" DataKeyNames="id,SortID"
                    OnPreRender="gvWorkOrder_PreRender" OnRowDataBound="gvWorkOrder_RowDataBound" OnSelectedIndexChanged="gvWorkOrder_SelectedIndexChanged">
                    <SelectedRowStyle CssClass="selected" />
                    <Columns>
                        <asp:BoundField DataField="WorkOrderNo" HeaderText="WorkOrderNo" />
                        <asp:BoundField DataField="FormDate" HeaderText="FormDate" />
                        <asp:BoundField DataField="ProductNo" HeaderText="ProductNo" />
                        <asp:BoundField DataField="TargetBatchNum" HeaderText="TargetBatchNum" />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <asp:HiddenField ID="hidID" runat="server" />
                <asp:HiddenField ID="hidSort" runat="server" />
                <asp:Button ID="btnUp" runat="server" Text="Up" OnClick="btnUp_Click" CausesValidation="false" />
                <asp:HiddenField ID="hidID2" runat="server" />
                <asp:HiddenField ID="hidSort2" runat="server" />
                <asp:Button ID="btnDown" runat="server" Text="Down" OnClick="btnDown_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
