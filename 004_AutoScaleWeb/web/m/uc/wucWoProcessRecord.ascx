<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucWoProcessRecord" %>
<%-- mws_Rpt_WorkOrderBatchEntry: ExpandSelectedItem(..., 'divViewParams', 'divMaskViewParams') shows it --%>
<div id="divMaskViewParams" class="mask"></div>
<div id="divViewParams" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblProdParams" runat="server" Text="Process steps"></asp:Label>
                <input type="button" value="X" onclick="CloseEditDiv('divViewParams');CloseEditDiv('divMaskViewParams');" />
            </div>
            <asp:Repeater ID="RptProcess" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("ProcessSN") %> <%# Eval("ProcessTypeName") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblStartTime" runat="server" Text="StartTime"></asp:Label>
                                <%# Eval("StartTime") %>
                            </div>
                            <div>
                                <asp:Label ID="lblFinishTime" runat="server" Text="FinishTime"></asp:Label>
                                <%# Eval("FinishTime") %>
                            </div>
                            <div>
                                <asp:Label ID="lblUseTime" runat="server" Text="UseTime(s)"></asp:Label>
                                <%# Eval("UseTime") %>
                            </div>
                            <div>
                                <asp:Label ID="lblTemperature" runat="server" Text="Temperature"></asp:Label>
                                <%# Eval("Temperature_SetValue") %> / <%# Eval("Temperature_ActualValue") %>
                            </div>
                            <div>
                                <asp:Label ID="lblCondition" runat="server" Text="Condition"></asp:Label>
                                <%# Eval("Condition") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
