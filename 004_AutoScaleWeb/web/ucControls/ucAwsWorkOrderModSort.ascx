<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucAwsWorkOrderModSort" %>
<div id="WOModSortPopX" class="pop">
    <div>
        <asp:Label ID="lblModSortTitle" runat="server" Text="Order of the queue"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanelModSort" runat="server">
        <ContentTemplate>
            <%-- the orders not started; a click on a row selects it, Up/Down swap it with its neighbour --%>
            <div id="divWorkOrderModList">
                <asp:GridView ID="gvModSort" runat="server" AutoGenerateColumns="false" DataKeyNames="id,SortID"
                    OnPreRender="gvModSort_PreRender" OnRowDataBound="gvModSort_RowDataBound" OnSelectedIndexChanged="gvModSort_SelectedIndexChanged">
                    <Columns>
                        <asp:BoundField DataField="WorkOrderNo" HeaderText="WorkOrderNo" />
                        <asp:BoundField DataField="FormDate" HeaderText="FormDate" />
                        <asp:BoundField DataField="ProductNo" HeaderText="ProductNo" />
                        <asp:BoundField DataField="TargetBatchNum" HeaderText="TargetBatchNum" />
                    </Columns>
                    <SelectedRowStyle CssClass="selected" />
                </asp:GridView>
            </div>
            <div>
                <asp:HiddenField ID="hidID" runat="server" />
                <asp:HiddenField ID="hidSort" runat="server" />
                <asp:Button ID="btnUp" runat="server" Text="Up" OnClick="btnUp_Click" CausesValidation="false" />
                <asp:HiddenField ID="hidID2" runat="server" />
                <asp:HiddenField ID="hidSort2" runat="server" />
                <asp:Button ID="btnDown" runat="server" Text="Down" OnClick="btnDown_Click" CausesValidation="false" />
                <input type="button" value="Close" onclick="CloseEditDiv('WOModSortPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
