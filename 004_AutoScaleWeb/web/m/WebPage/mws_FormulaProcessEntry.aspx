<%@ Page Title="mws_FormulaProcessEntry" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_FormulaProcessEntry" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <a href="Index.aspx"><asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label></a> &gt;
        <a href="mws_Formula.aspx"><asp:Label ID="lblFormulaManagement" runat="server" Text="MWS formulas"></asp:Label></a> &gt;
        <asp:Label ID="lblFormulaCode" runat="server"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Button ID="Test3" runat="server" Text="Test" OnClick="Test_Click" CausesValidation="false" />
            <asp:Repeater ID="RptProcessEntry" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title"><%# Eval("SN") %> <%# Eval("ConfigCode") %></div>
                        <div class="item-body">
                            <%# Eval("MixingTime") %> <%# Eval("MixingTemp") %> <%# Eval("RotateSpeed") %> <%# Eval("Pressure") %>
                            <%# Eval("TurningTimes") %> <%# Eval("RisingTime") %> <%# Eval("FallingTime") %>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
