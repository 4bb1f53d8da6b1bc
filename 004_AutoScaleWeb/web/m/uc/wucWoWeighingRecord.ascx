<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucWoWeighingRecord" %>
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
                            <asp:Label ID="lblChannelNo" runat="server" Text="Channel"></asp:Label>
                            <%# Eval("ChannelNo") %>
                            <%# Eval("MaterialNo") %> <%# Eval("PartName") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblSetValue" runat="server" Text="SetValue"></asp:Label>
                                <%# Eval("SetValue") %>
                            </div>
                            <div>
                                <asp:Label ID="lblWeighingValue" runat="server" Text="WeighingValue"></asp:Label>
                                <%# Eval("WeighingValue") %>
                            </div>
                            <div>
                                <asp:Label ID="lblErrorValue" runat="server" Text="ErrorValue"></asp:Label>
                                <%# Eval("ErrorValue") %>
                                <%# Eval("ErrorRate") %>%
                            </div>
                            <div>
                                <asp:Label ID="lblIsError" runat="server" Text="IsError"></asp:Label>
                                <asp:CheckBox ID="cbError" runat="server" Enabled="false" />
                                <asp:HiddenField ID="hidError" runat="server" Value='<%# Eval("IsError") %>' />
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
