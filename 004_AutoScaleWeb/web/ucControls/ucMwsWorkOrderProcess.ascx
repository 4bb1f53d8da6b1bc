<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsWorkOrderProcess" %>
<div id="WOProcessPopX" class="pop">
    <div>
        <asp:Label ID="lblWOProcessTitle" runat="server" Text="Process steps"></asp:Label>
        <a href="#" onclick="CloseEditDiv('WOProcessPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelProcess" runat="server">
        <ContentTemplate>
            <asp:GridView ID="gvProcessEntry" runat="server" AutoGenerateColumns="false"
                OnPreRender="gvProcessEntry_PreRender" OnRowDataBound="gvProcessEntry_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="SN" HeaderText="SN" />
                    <asp:BoundField DataField="StepNo" HeaderText="StepNo" />
                    <asp:BoundField DataField="ActionID" HeaderText="Action" />
                    <asp:BoundField DataField="MixingTime" HeaderText="MixingTime(s)" />
                    <asp:BoundField DataField="MixingTemp" HeaderText="MixingTemp" />
                    <asp:BoundField DataField="RotateSpeed" HeaderText="RotateSpeed" />
                    <asp:BoundField DataField="Pressure" HeaderText="Pressure" />
                    <asp:BoundField DataField="ClosingConditionID" HeaderText="ClosingCondition" />
                    <asp:BoundField DataField="TurningTimes" HeaderText="TurningTimes" />
                    <asp:BoundField DataField="RisingTime" HeaderText="RisingTime" />
                    <asp:BoundField DataField="FallingTime" HeaderText="FallingTime" />
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
