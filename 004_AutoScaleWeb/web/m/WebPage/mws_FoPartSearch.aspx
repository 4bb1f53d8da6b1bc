<%@ Page Title="mws_FoPartSearch" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_FoPartSearch" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <a href="Index.aspx"><asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label></a> &gt;
        <a href="mws_Formula.aspx"><asp:Label ID="lblFormulaManagement" runat="server" Text="MWS formulas"></asp:Label></a> &gt;
        <asp:Label ID="lblProcess" runat="server" Text="Materials"></asp:Label> &gt;
        <a href="mws_FormulaEntryAdd.aspx"><asp:Label ID="lbAdd" runat="server" Text="Add"></asp:Label></a> &gt;
        <asp:Label ID="lbMaterial" runat="server" Text="Material"></asp:Label>
    </div>
    <div>
        <asp:Label ID="lblSelectMaterial" runat="server"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item filter">
                <div class="item-body">
                    <asp:TextBox ID="txtMaterialNo" runat="server"></asp:TextBox>
                    <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="btnGo_Click" CausesValidation="false" />
                </div>
            </div>
            <asp:Label ID="lbPart" runat="server" Text="Choose a material"></asp:Label>
            <%-- a material goes back to the entry page as ?PartNo= --%>
            <asp:Repeater ID="RptPart" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <a href='mws_FormulaEntryAdd.aspx?PartNo=<%# HttpUtility.UrlEncode(Eval("PartNo").ToString()) %>'><%# Eval("PartNo") %></a>
                            <%# Eval("PartName") %> (<%# Eval("ChannelType") %>)
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
