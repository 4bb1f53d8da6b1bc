<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucGridViewPage" %>
<script runat="server">
    // The pager template of a GridView: show the page numbers of the grid that holds it.
    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        Control c = Parent;
        while (c != null && !(c is GridView)) { c = c.Parent; }
        GridView grid = c as GridView;
        if (grid != null)
        {
            lblCurrentPage.Text = (grid.PageIndex + 1).ToString();
            lblPageCount.Text = grid.PageCount.ToString();
        }
    }
</script>
<asp:Label ID="lblCurrentPageText" runat="server" Text="Page"></asp:Label>
<asp:Label ID="lblCurrentPage" runat="server"></asp:Label>
<asp:Label ID="lblPageText" runat="server"></asp:Label>
<asp:Label ID="lblTPageText" runat="server" Text="of"></asp:Label>
<asp:Label ID="lblPageCount" runat="server"></asp:Label>
<asp:Label ID="lblPageText2" runat="server"></asp:Label>
<asp:LinkButton ID="lnkFirstPage" runat="server" Text="First" CommandName="Page" CommandArgument="First" CausesValidation="false"></asp:LinkButton>
<asp:LinkButton ID="lnkPrePage" runat="server" Text="Prev" CommandName="Page" CommandArgument="Prev" CausesValidation="false"></asp:LinkButton>
<asp:LinkButton ID="lnkNextPage" runat="server" Text="Next" CommandName="Page" CommandArgument="Next" CausesValidation="false"></asp:LinkButton>
<asp:LinkButton ID="lnkLastPage" runat="server" Text="Last" CommandName="Page" CommandArgument="Last" CausesValidation="false"></asp:LinkButton>
<asp:Label ID="lblJumpPageText" runat="server" Text="Go to"></asp:Label>
<asp:TextBox ID="txtNewPageIndex" runat="server" Columns="3"></asp:TextBox>
<asp:Label ID="lblPageText3" runat="server"></asp:Label>
<%-- CommandArgument -2: the grid raises PageIndexChanging with NewPageIndex -3, which the hosts read as "go to txtNewPageIndex". --%>
<asp:LinkButton ID="btnGo" runat="server" Text="Go" CommandName="Page" CommandArgument="-2" CausesValidation="false"></asp:LinkButton>
