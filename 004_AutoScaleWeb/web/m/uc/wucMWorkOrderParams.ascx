<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucMWorkOrderParams" %>
<div id="divMaskViewParams" class="mask"></div>
<div id="divViewParams" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblProdParams" runat="server" Text="Formula parameters"></asp:Label>
                <a href="#" onclick="CloseEditDiv('divViewParams');CloseEditDiv('divMaskViewParams');return false;">X</a>
            </div>
            <asp:Repeater ID="RptMWoParams" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblMaterialNo" runat="server" Text="MaterialNo"></asp:Label>
                            <%# Eval("MaterialNo") %>
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblScaleNo" runat="server" Text="ScaleNo"></asp:Label> <%# Eval("ScaleNo") %></div>
                            <div><asp:Label ID="lblStepNo" runat="server" Text="StepNo"></asp:Label> <%# Eval("StepNo") %></div>
                            <div><asp:Label ID="lblMaterialWeight" runat="server" Text="MaterialWeight(kg)"></asp:Label> <%# Eval("MaterialWeight") %></div>
                            <div><asp:Label ID="lblSpeed1" runat="server" Text="Speed1"></asp:Label> <%# Eval("Speed1") %></div>
                            <div><asp:Label ID="lblSpeed2" runat="server" Text="Speed2"></asp:Label> <%# Eval("Speed2") %></div>
                            <div><asp:Label ID="lblDropDiff" runat="server" Text="DropDiff"></asp:Label> <%# Eval("DropDiff") %></div>
                            <div><asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label> <%# Eval("Tolerance") %></div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
