<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsFormulaGarameter" %>
<div id="GarameterPopX" class="pop">
    <div>
        <asp:Label ID="lblWOEntryTitle" runat="server" Text="Formula parameters"></asp:Label>
        <a href="#" onclick="CloseEditDiv('GarameterPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanel111" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="hidWorkOrderNo" runat="server" />
            <asp:GridView ID="gvFormulaEntry" runat="server" AutoGenerateColumns="false"
                OnPreRender="gvFormulaEntry_PreRender" OnRowDataBound="gvFormulaEntry_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="ScaleNo" HeaderText="ScaleNo" />
                    <asp:BoundField DataField="StepNo" HeaderText="StepNo" />
                    <asp:BoundField DataField="MaterialNo" HeaderText="MaterialNo" />
                    <asp:BoundField DataField="MaterialWeight" HeaderText="MaterialWeight(kg)" />
                    <asp:BoundField DataField="Speed1" HeaderText="Speed1" />
                    <asp:BoundField DataField="Speed2" HeaderText="Speed2" />
                    <asp:BoundField DataField="DropDiff" HeaderText="DropDiff" />
                    <asp:BoundField DataField="Tolerance" HeaderText="Tolerance" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
