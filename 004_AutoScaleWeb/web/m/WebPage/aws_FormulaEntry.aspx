<%@ Page Title="aws_FormulaEntry" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_FormulaEntry" %>
<%@ Register Src="~/m/uc/wucDeleteConfirm.ascx" TagPrefix="uc" TagName="wucDeleteConfirm" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> /
        <asp:Label ID="lblFormulaManagement" runat="server" Text="AWS formulas"></asp:Label> /
        <asp:Label ID="lblFormulaCode" runat="server"></asp:Label>
        <asp:Label ID="lblFormula" runat="server"></asp:Label>
    </div>
    <div>
        <asp:LinkButton ID="lbAddNew" runat="server" Text="Add material" OnClick="lbAddNew_Click" CausesValidation="false"></asp:LinkButton>
        <asp:LinkButton ID="lbAddNewMS" runat="server" Text="Add manual material" OnClick="lbAddNewMS_Click" CausesValidation="false"></asp:LinkButton>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Repeater ID="RptFormulaEntry" runat="server" OnItemDataBound="RptFormulaEntry_ItemDataBound">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title"><%# Eval("MaterialNo") %> (<%# Eval("BucketNo") %>)</div>
                        <div class="item-body">
                            <asp:Label ID="lblWeight" runat="server" Text="Weight(g)"></asp:Label>
                            <asp:TextBox ID="txtWeight" runat="server" Text='<%# Eval("MaterialWeight") %>'></asp:TextBox>
                            <%-- RptFormulaEntry_ItemDataBound hides these four in intelligent mode --%>
                            <div id="divSpeed2" runat="server">
                                <asp:Label ID="lblSpeed2" runat="server" Text="Speed 2"></asp:Label>
                                <asp:TextBox ID="txtSpeed2" runat="server" Text='<%# Eval("Speed2") %>'></asp:TextBox>
                            </div>
                            <div id="divSpeed3" runat="server">
                                <asp:Label ID="lblSpeed3" runat="server" Text="Speed 3"></asp:Label>
                                <asp:TextBox ID="txtSpeed3" runat="server" Text='<%# Eval("Speed3") %>'></asp:TextBox>
                            </div>
                            <div id="divInching" runat="server">
                                <asp:Label ID="lblInching" runat="server" Text="Inching"></asp:Label>
                                <asp:TextBox ID="txtInching" runat="server" Text='<%# Eval("Inching") %>'></asp:TextBox>
                            </div>
                            <div id="divDropDiff" runat="server">
                                <asp:Label ID="lblDropDiff" runat="server" Text="Drop difference"></asp:Label>
                                <asp:TextBox ID="txtDropDiff" runat="server" Text='<%# Eval("DropDiff") %>'></asp:TextBox>
                            </div>
                            <asp:Label ID="lblTolerance" runat="server" Text="Tolerance"></asp:Label>
                            <asp:TextBox ID="txtTolerance" runat="server" Text='<%# Eval("Tolerance") %>'></asp:TextBox>
                            <%-- CommandArgument "EntryID|ParamID" --%>
                            <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false"
                                CommandArgument='<%# Eval("EntryID") + "|" + Eval("ParamID") %>' />
                            <asp:Button ID="btnDelete" runat="server" Text="Delete" CssClass="delete-link" OnClick="btnDelete_Click" CausesValidation="false"
                                CommandArgument='<%# Eval("EntryID") + "|" + Eval("ParamID") %>' />
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucDeleteConfirm ID="wucDeleteConfirm" runat="server" OnOKCompleted="wucDeleteConfirm_OKCompleted" OnCancelCompleted="wucDeleteConfirm_CancelCompleted" />
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
