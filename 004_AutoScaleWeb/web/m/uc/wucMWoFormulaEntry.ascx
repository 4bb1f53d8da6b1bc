<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucMWoFormulaEntry" %>
<div id="divMaskMEntry" class="mask"></div>
<div id="divMEntry" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lbTitle" runat="server"></asp:Label>
                <a href="#" onclick="CloseEditDiv('divMEntry');CloseEditDiv('divMaskMEntry');return false;">X</a>
            </div>
            <asp:Repeater ID="RptWorkOrderEntry" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblMaterialNo" runat="server" Text="MaterialNo"></asp:Label>
                            <%# Eval("MaterialNo") %> <%# Eval("PartName") %>
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblScaleNo" runat="server" Text="ScaleNo"></asp:Label> <%# Eval("ScaleNo") %></div>
                            <div><asp:Label ID="lblStepNo" runat="server" Text="StepNo"></asp:Label> <%# Eval("StepNo") %></div>
                            <div><asp:Label ID="lblMaterialWeight" runat="server" Text="MaterialWeight(kg)"></asp:Label> <%# Eval("MaterialWeight") %></div>
                            <div><asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label> <%# Eval("Tolerance") %></div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <asp:Button ID="btnSelect" runat="server" Text="Select" OnClick="btnSelect_Click" CausesValidation="false" />
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
