<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucFormulaProcess" %>
<div id="divMaskProcess" class="mask"></div>
<div id="divProcess" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblProdParams" runat="server" Text="Process steps"></asp:Label>
                <a href="#" onclick="CloseEditDiv('divProcess');CloseEditDiv('divMaskProcess');return false;">X</a>
            </div>
            <asp:Repeater ID="RptProcessEntry" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblSN" runat="server" Text="SN"></asp:Label>
                            <%# Eval("SN") %>
                            <%# Eval("ActionID") %>
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblStepNo" runat="server" Text="StepNo"></asp:Label> <%# Eval("StepNo") %></div>
                            <div><asp:Label ID="lblMixingTime" runat="server" Text="MixingTime(s)"></asp:Label> <%# Eval("MixingTime") %></div>
                            <div><asp:Label ID="lblMixingTemp" runat="server" Text="MixingTemp"></asp:Label> <%# Eval("MixingTemp") %></div>
                            <div><asp:Label ID="lblRotateSpeed" runat="server" Text="RotateSpeed"></asp:Label> <%# Eval("RotateSpeed") %></div>
                            <div><asp:Label ID="lblPressure" runat="server" Text="Pressure"></asp:Label> <%# Eval("Pressure") %></div>
                            <div><asp:Label ID="lblClosingCondition" runat="server" Text="ClosingCondition"></asp:Label> <%# Eval("ClosingConditionID") %></div>
                            <div><asp:Label ID="lblTurningTimes" runat="server" Text="TurningTimes"></asp:Label> <%# Eval("TurningTimes") %></div>
                            <div><asp:Label ID="lblRisingTime" runat="server" Text="RisingTime"></asp:Label> <%# Eval("RisingTime") %></div>
                            <div><asp:Label ID="lblFallingTime" runat="server" Text="FallingTime"></asp:Label> <%# Eval("FallingTime") %></div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
