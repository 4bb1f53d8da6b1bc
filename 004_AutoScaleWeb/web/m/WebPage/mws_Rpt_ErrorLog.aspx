<%@ Page Title="Alarm log" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_Rpt_ErrorLog" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <asp:Label ID="lblAlarmRecord" runat="server" Text="Alarm log"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item filter">
                <div class="item-title">
                    <asp:Label ID="lblFilter" runat="server" Text="Filter"></asp:Label>
                </div>
                <div class="item-body">
                    <div>
                        <asp:Label ID="lbAlarmGroup" runat="server" Text="AlarmGroup"></asp:Label>
                        <asp:DropDownList ID="ddlErrorGroup" runat="server"></asp:DropDownList>
                    </div>
                    <div>
                        <asp:Label ID="lbAlarmTime" runat="server" Text="AlarmTime"></asp:Label>
                        <asp:DropDownList ID="ddlDateRange" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDateRange_SelectedIndexChanged"></asp:DropDownList>
                    </div>
                    <div>
                        <asp:TextBox ID="txtWeighTimeFrom" runat="server" CssClass="txt-readonly"></asp:TextBox>
                        <asp:TextBox ID="txtWeighTimeTo" runat="server" CssClass="txt-readonly"></asp:TextBox>
                    </div>
                    <div>
                        <asp:Label ID="lblShiftEntry" runat="server" Text="Shift"></asp:Label>
                        <asp:DropDownList ID="ddlShiftEntry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlShiftEntry_SelectedIndexChanged"></asp:DropDownList>
                    </div>
                    <div>
                        <asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" />
                    </div>
                </div>
            </div>
            <div>
                <asp:Label ID="lbRecord" runat="server"></asp:Label>
                <asp:Label ID="lblRecord" runat="server" Text="records" Visible="false"></asp:Label>
            </div>
            <asp:Repeater ID="RptAlarm" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblAlarmTime" runat="server" Text="AlarmTime"></asp:Label>
                            <%# Eval("AlarmTime") %>
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblAlarmGroup" runat="server" Text="AlarmGroup"></asp:Label> <%# Eval("AlarmGroup") %></div>
                            <div><asp:Label ID="lblAlarmCode" runat="server" Text="AlarmCode"></asp:Label> <%# Eval("AlarmCode") %></div>
                            <div><asp:Label ID="lblAlarmMsg" runat="server" Text="AlarmMsg"></asp:Label> <%# Eval("AlarmMsg") %></div>
                            <div><asp:Label ID="lblNotes" runat="server" Text="Notes"></asp:Label> <%# Eval("Notes") %></div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <asp:LinkButton ID="lbReadMore" runat="server" Text="Read more" Visible="false" OnClick="lbReadMore_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
