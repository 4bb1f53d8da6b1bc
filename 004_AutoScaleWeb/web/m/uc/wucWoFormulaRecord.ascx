<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucWoFormulaRecord" %>
<div id="divMaskFormula" class="mask"></div>
<div id="divFormula" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblWoFormula" runat="server" Text="Formula"></asp:Label>
                <input type="button" value="X" onclick="CloseEditDiv('divFormula');CloseEditDiv('divMaskFormula');" />
            </div>
            <%-- RptWoFormula_ItemCreated hides the speed/drop/inching blocks in intelligent mode --%>
            <asp:Repeater ID="RptWoFormula" runat="server" OnItemCreated="RptWoFormula_ItemCreated">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblChannelNo" runat="server" Text="Channel"></asp:Label>
                            <%# Eval("ChannelNo") %>
                            <%# Eval("MaterialNo") %> <%# Eval("PartName") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblMaterialWeight" runat="server" Text="MaterialWeight"></asp:Label>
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
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
