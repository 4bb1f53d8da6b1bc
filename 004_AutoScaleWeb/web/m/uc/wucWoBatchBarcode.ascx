<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucWoBatchBarcode" %>
<div id="divMaskTrace" class="mask"></div>
<div id="divTrace" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblWoBatchTrace" runat="server" Text="Barcode trace"></asp:Label>
                <input type="button" value="X" onclick="CloseEditDiv('divTrace');CloseEditDiv('divMaskTrace');" />
            </div>
            <asp:Repeater ID="RptWoTrace" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblMaterialNo" runat="server" Text="MaterialNo"></asp:Label>
                            <%# Eval("MaterialNo") %> <%# Eval("PartName") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblWeighingValue" runat="server" Text="WeighingValue"></asp:Label>
                                <%# Eval("WeighingValue") %>
                            </div>
                            <div>
                                <asp:Label ID="lblBarcode" runat="server" Text="Barcode"></asp:Label>
                                <%# Eval("Barcode") %>
                            </div>
                            <div>
                                <asp:Label ID="lblUnitBarcodeWeight" runat="server" Text="UnitBarcodeWeight"></asp:Label>
                                <%# Eval("UnitBarcodeWeight") %>
                            </div>
                            <div>
                                <asp:Label ID="lblOp1" runat="server" Text="Operator"></asp:Label>
                                <%# Eval("op1") %>
                            </div>
                            <div>
                                <asp:Label ID="lblExpirationDate" runat="server" Text="ExpirationDate"></asp:Label>
                                <%# Eval("ExpirationDate") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
