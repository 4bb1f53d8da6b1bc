<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucWorkOrderParams" %>
<div id="divMaskViewParams" class="mask"></div>
<div id="divViewParams" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblProdParams" runat="server" Text="Formula parameters"></asp:Label>
            </div>
            <%-- RptWoParams_ItemDataBound hides the speed/drop/inching blocks in intelligent mode --%>
            <asp:Repeater ID="RptWoParams" runat="server" OnItemDataBound="RptWoParams_ItemDataBound">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblChannelNo" runat="server" Text="Channel"></asp:Label>
                            <%# Eval("ChannelNo") %>
                            <%# Eval("MaterialNo") %> <%# Eval("PartName") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblMaterialWeight" runat="server" Text="Weight(g)"></asp:Label>
                                <%# Eval("MaterialWeight") %>
                            </div>
                            <div id="divSpeed2" runat="server">
                                <asp:Label ID="lblSpeed2" runat="server" Text="Speed2"></asp:Label>
                                <%# Eval("Speed2") %>
                            </div>
                            <div id="divSpeed3" runat="server">
                                <asp:Label ID="lblSpeed3" runat="server" Text="Speed3"></asp:Label>
                                <%# Eval("Speed3") %>
                            </div>
                            <div id="divInching" runat="server">
                                <asp:Label ID="lblInching" runat="server" Text="Inching"></asp:Label>
                                <%# Eval("Inching") %>
                            </div>
                            <div id="divDropDiff" runat="server">
                                <asp:Label ID="lblDropDiff" runat="server" Text="DropDiff"></asp:Label>
                                <%# Eval("DropDiff") %>
                            </div>
                            <div>
                                <asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label>
                                <%# Eval("Tolerance") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <div>
                <input type="button" value="Close" onclick="CloseEditDiv('divViewParams');CloseEditDiv('divMaskViewParams');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
