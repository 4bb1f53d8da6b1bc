<%@ Page Title="mws_FoProcessEntry" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_FoProcessEntry" %>
<%@ Register Src="~/m/uc/wucDeleteConfirm.ascx" TagPrefix="uc" TagName="wucDeleteConfirm" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <a href="Index.aspx"><asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label></a> &gt;
        <asp:LinkButton ID="lblBack" runat="server" OnClick="lblBack_Click" CausesValidation="false"><asp:Label ID="lblFormulaManagement" runat="server" Text="MWS formulas"></asp:Label></asp:LinkButton> &gt;
        <asp:Label ID="lblFormulaProcess" runat="server" Text="Process"></asp:Label>
    </div>
    <div>
        <asp:Label ID="lbFormulaProcess" runat="server"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <%-- btnSave: CommandArgument = id|SN; lbUP/lbDn: id; btnDelete: id|SN|ConfigCode --%>
            <asp:Repeater ID="RptProcessEntry" runat="server">
                <ItemTemplate>
                    <div class="item collapsed">
                        <div class="item-title"><%# Eval("SN") %> <asp:Label ID="lblAction" runat="server"></asp:Label> <asp:Label ID="lbClosingCondition" runat="server"></asp:Label></div>
                        <div class="item-body">
                            <asp:HiddenField ID="hidActionID" runat="server" Value='<%# Eval("ActionID") %>' />
                            <asp:HiddenField ID="hidConfigCode" runat="server" Value='<%# Eval("ConfigCode") %>' />
                            <asp:HiddenField ID="hidClosingConditionID" runat="server" Value='<%# Eval("ClosingConditionID") %>' />
                            <asp:HiddenField ID="hidPlatformID" runat="server" Value='<%# Eval("PlatformID") %>' />
                            <div><asp:Label ID="lblActionText" runat="server" Text="Action"></asp:Label>
                                <asp:TextBox ID="txtAction" runat="server" ReadOnly="true"></asp:TextBox></div>
                            <div><asp:Label ID="lblPlatform" runat="server" Text="Feed platform"></asp:Label>
                                <asp:TextBox ID="txtPlatform" runat="server" ReadOnly="true"></asp:TextBox></div>
                            <div><asp:Label ID="lblClosingCondition" runat="server" Text="Closing condition"></asp:Label>
                                <asp:DropDownList ID="ddlClosingCondition" runat="server" Enabled="false"></asp:DropDownList></div>
                            <div><asp:Label ID="lblMixingTime" runat="server" Text="Mixing time(s)"></asp:Label>
                                <asp:TextBox ID="txtMixingTime" runat="server" Text='<%# Eval("MixingTime") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblMixingTemp" runat="server" Text="Mixing temperature"></asp:Label>
                                <asp:TextBox ID="txtMixingTemp" runat="server" Text='<%# Eval("MixingTemp") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblRotateSpeed" runat="server" Text="Rotor speed"></asp:Label>
                                <asp:TextBox ID="txtRotateSpeed" runat="server" Text='<%# Eval("RotateSpeed") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblPressure" runat="server" Text="Ram pressure"></asp:Label>
                                <asp:TextBox ID="txtPressure" runat="server" Text='<%# Eval("Pressure") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblTurningTimes" runat="server" Text="Turning times"></asp:Label>
                                <asp:TextBox ID="txtTurningTimes" runat="server" Text='<%# Eval("TurningTimes") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblRisingTime" runat="server" Text="Rising time(s)"></asp:Label>
                                <asp:TextBox ID="txtRisingTime" runat="server" Text='<%# Eval("RisingTime") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblFallingTime" runat="server" Text="Falling time(s)"></asp:Label>
                                <asp:TextBox ID="txtFallingTime" runat="server" Text='<%# Eval("FallingTime") %>'></asp:TextBox></div>
                            <div>
                                <asp:LinkButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" CommandArgument='<%# Eval("id") + "|" + Eval("SN") %>'></asp:LinkButton>
                                <asp:LinkButton ID="lbUP" runat="server" Text="Up" OnClick="lbUP_Click" CausesValidation="false" CommandArgument='<%# Eval("id") %>'></asp:LinkButton>
                                <asp:LinkButton ID="lbDn" runat="server" Text="Down" OnClick="lbDn_Click" CausesValidation="false" CommandArgument='<%# Eval("id") %>'></asp:LinkButton>
                                <a href='mws_FormulaProcessAdd.aspx?MFormulaGUID=<%# Eval("MFormulaGUID") %>&amp;SN=<%# Eval("SN") %>'>Add after</a>
                                <asp:LinkButton ID="btnDelete" runat="server" Text="Delete" CssClass="delete-link" OnClick="btnDelete_Click" CausesValidation="false" CommandArgument='<%# Eval("id") + "|" + Eval("SN") + "|" + Eval("ConfigCode") %>'></asp:LinkButton>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
                <FooterTemplate>
                    <a href='mws_FormulaProcessAdd.aspx?MFormulaGUID=<%# ViewState["FormulaGUID"] %>&amp;SN='>Add at the end</a>
                </FooterTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucDeleteConfirm ID="wucDeleteConfirm" runat="server" OnOKCompleted="wucDeleteConfirm_OKCompleted" OnCancelCompleted="wucDeleteConfirm_CancelCompleted" />
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
