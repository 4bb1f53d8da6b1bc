<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucAwsWorkOrderFormula" %>
<div id="GarameterPopX" class="pop">
    <div>
        <asp:Label ID="lblFormulaTitle" runat="server" Text="Formula parameters"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanelProcess" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="hidWorkOrderNo" runat="server" />
            <%-- columns 3-6 (Speed2, Speed3, Inching, DropDiff) are hidden by Page_Load in intelligent mode and for MachineType 99 --%>
            <asp:GridView ID="gvFormulaEntry" runat="server" AutoGenerateColumns="false" DataKeyNames="ChannelNo"
                OnPreRender="gvFormulaEntry_PreRender" OnRowDataBound="gvFormulaEntry_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="ChannelNo" HeaderText="Channel" />
                    <asp:TemplateField HeaderText="Material">
                        <ItemTemplate><%# Eval("MaterialNo") %> <%# Eval("PartName") %></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="MaterialWeight" HeaderText="Weight(g)" />
                    <asp:BoundField DataField="Speed2" HeaderText="Speed2" />
                    <asp:BoundField DataField="Speed3" HeaderText="Speed3" />
                    <asp:BoundField DataField="Inching" HeaderText="Inching" />
                    <asp:BoundField DataField="DropDiff" HeaderText="DropDiff" />
                    <asp:BoundField DataField="Tolerance" HeaderText="Tolerance" />
                </Columns>
            </asp:GridView>
            <div>
                <input type="button" value="Close" onclick="CloseEditDiv('GarameterPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
