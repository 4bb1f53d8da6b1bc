<%@ Page Title="Role rights" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" Inherits="AutoScaleWeb.WebPage.Roles" %>
<%@ Register TagPrefix="asw" Namespace="AutoScaleWeb.WebControls" Assembly="AutoScaleWeb" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <asp:UpdatePanel ID="UpdateRole" runat="server" OnPreRender="UpdatePanel1_PreRender">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblddlRoles" runat="server" Text="Role"></asp:Label>
                <asp:DropDownList ID="ddlRoles" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRoles_SelectedIndexChanged">
                </asp:DropDownList>
                <asp:LinkButton ID="lbtnMenuNodeSelect" runat="server" CssClass="hidden" OnClick="lbtnMenuNodeSelect_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <%-- a tick posts back (setTreeNodeNewEvent); a menu's caption shows its toolbar rights --%>
            <div>
                <%-- CheckTreeView: a TreeView whose check events follow .NET on Mono (see its class) --%>
                <asw:CheckTreeView ID="treeT" runat="server" ShowCheckBoxes="All"
                    OnTreeNodeCheckChanged="treeT_TreeNodeCheckChanged" OnSelectedNodeChanged="treeT_SelectedNodeChanged">
                </asw:CheckTreeView>
            </div>
            <div>
                <asw:CheckTreeView ID="treeTAuth" runat="server" ShowCheckBoxes="All"
                    OnTreeNodeCheckChanged="treeTAuth_TreeNodeCheckChanged">
                </asw:CheckTreeView>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
