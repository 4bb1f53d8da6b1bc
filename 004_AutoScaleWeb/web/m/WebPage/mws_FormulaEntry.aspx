<%@ Page Title="mws_FormulaEntry" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_FormulaEntry" %>
<%@ Register Src="~/m/uc/wucDeleteConfirm.ascx" TagPrefix="uc" TagName="wucDeleteConfirm" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <a href="Index.aspx"><asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label></a> &gt;
        <a href="mws_Formula.aspx"><asp:Label ID="lblFormulaManagement" runat="server" Text="MWS formulas"></asp:Label></a> &gt;
        <asp:Label ID="lblFormulaEntry" runat="server" Text="Materials"></asp:Label>
    </div>
    <div>
        <asp:Label ID="lblFormula" runat="server"></asp:Label>
        <asp:LinkButton ID="lbAddNew" runat="server" Text="Add" OnClick="lbAddNew_Click" CausesValidation="false"></asp:LinkButton>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <%-- btnSave / btnDelete: CommandArgument = entry id --%>
            <asp:Repeater ID="RptFormulaEntry" runat="server">
                <ItemTemplate>
                    <div class="item collapsed">
                        <div class="item-title"><%# Eval("MaterialNo") %> (<%# Eval("PartName") %>)</div>
                        <div class="item-body">
                            <div><asp:Label ID="lblScaleNo" runat="server" Text="Scale"></asp:Label> <%# Eval("ScaleNo") %>
                                <asp:Label ID="lblStepNo" runat="server" Text="Step"></asp:Label> <%# Eval("StepNo") %></div>
                            <div><asp:Label ID="lblWeight" runat="server" Text="Weight(kg)"></asp:Label>
                                <asp:TextBox ID="txtWeight" runat="server" Text='<%# Eval("MaterialWeight") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblSpeed1" runat="server" Text="Speed 1"></asp:Label>
                                <asp:TextBox ID="txtSpeed1" runat="server" Text='<%# Eval("Speed1") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblDropDiff" runat="server" Text="Drop"></asp:Label>
                                <asp:TextBox ID="txtDropDiff" runat="server" Text='<%# Eval("DropDiff") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label>
                                <asp:TextBox ID="txtTolerance" runat="server" Text='<%# Eval("Tolerance") %>'></asp:TextBox></div>
                            <div><asp:Label ID="lblWeighingSequenceNo" runat="server" Text="Weighing sequence no."></asp:Label>
                                <asp:TextBox ID="txtWeighingSequenceNo" runat="server" Text='<%# Eval("WeighingSequenceNo") %>'></asp:TextBox></div>
                            <div>
                                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" CommandArgument='<%# Eval("EntryID") %>' />
                                <asp:Button ID="btnDelete" runat="server" Text="Delete" CssClass="delete-link" OnClick="btnDelete_Click" CausesValidation="false" CommandArgument='<%# Eval("EntryID") %>' />
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucDeleteConfirm ID="wucDeleteConfirm" runat="server" OnOKCompleted="wucDeleteConfirm_OKCompleted" OnCancelCompleted="wucDeleteConfirm_CancelCompleted" />
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
