<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucWoAlarmRecord" %>
<%-- shared by aws_Rpt_WorkOrderParams and mws_Rpt_WorkOrderBatchEntry: ExpandSelectedItem(..., 'divAlarm', 'divMaskAlarm') shows it --%>
<div id="divMaskAlarm" class="mask"></div>
<div id="divAlarm" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblWoAlarm" runat="server" Text="Alarm records"></asp:Label>
                <input type="button" value="X" onclick="CloseEditDiv('divAlarm');CloseEditDiv('divMaskAlarm');" />
            </div>
            <asp:Repeater ID="RptWoAlarm" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblAlarmTime" runat="server" Text="AlarmTime"></asp:Label>
                            <%# Eval("AlarmTime") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblAlarmGroup" runat="server" Text="AlarmGroup"></asp:Label>
                                <%# Eval("AlarmGroup") %>
                            </div>
                            <div>
                                <asp:Label ID="lblAlarmCode" runat="server" Text="AlarmCode"></asp:Label>
                                <%# Eval("AlarmCode") %>
                            </div>
                            <div>
                                <asp:Label ID="lblAlarmMsg" runat="server" Text="AlarmMsg"></asp:Label>
                                <%# Eval("AlarmMsg") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
