<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucWOFormulaEntry" %>
<div id="divMaskEntry" class="mask"></div>
<div id="divEntry" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lbTitle" runat="server"></asp:Label>
            </div>
            <asp:Repeater ID="RptWorkOrderEntry" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("MaterialNo") %> <%# Eval("PartName") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblMaterialWeight" runat="server" Text="Weight(g)"></asp:Label>
                                <%# Eval("MaterialWeight") %>
                            </div>
                            <div>
                                <asp:Label ID="lblBucketNo" runat="server" Text="Bucket"></asp:Label>
                                <%# Eval("BucketNo") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <div>
                <asp:Button ID="btnSelect" runat="server" Text="Select" OnClick="btnSelect_Click" CausesValidation="false" />
                <input type="button" value="Close" onclick="CloseEditDiv('divEntry');CloseEditDiv('divMaskEntry');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
