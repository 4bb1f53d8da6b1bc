<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucMWoWeighingRecord" %>
<%-- mws_Rpt_WorkOrderBatchEntry: ExpandSelectedItem(..., 'divWeighing', 'divMaskWeighing') shows it --%>
<div id="divMaskWeighing" class="mask"></div>
<div id="divWeighing" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblWoWeighing" runat="server" Text="Weighing records"></asp:Label>
                <input type="button" value="X" onclick="CloseEditDiv('divWeighing');CloseEditDiv('divMaskWeighing');" />
            </div>
            <asp:Repeater ID="RptWoWeighing" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblStepNo" runat="server" Text="StepNo"></asp:Label>
                            <%# Eval("StepNo") %>
                            <%# Eval("MaterialNo") %> <%# Eval("PartName") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblMaterialWeight" runat="server" Text="SetValue"></asp:Label>
                                <%# Eval("MaterialWeight") %>
                            </div>
                            <div>
                                <asp:Label ID="lblWeighingValue" runat="server" Text="WeighingValue"></asp:Label>
                                <%# Eval("WeighingValue") %>
                            </div>
                            <div>
                                <asp:Label ID="lblErrorValue" runat="server" Text="ErrorValue"></asp:Label>
                                <%# Eval("ErrorValue") %>
                            </div>
                            <div>
                                <asp:Label ID="lblWeighTime" runat="server" Text="WeighTime"></asp:Label>
                                <%# Eval("WeighTime") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
