<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucWorkOrderFilter" %>
<div id="divMask" class="mask"></div>
<div id="divFilter" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblFilterTitle" runat="server" Text="Filter"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblProductNo" runat="server" Text="Product"></asp:Label>
                <asp:TextBox ID="txtProductNo" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblBeginDate" runat="server" Text="From"></asp:Label>
                <asp:TextBox ID="txtBeginDate" runat="server" CssClass="txt-readonly"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblEndDate" runat="server" Text="To"></asp:Label>
                <asp:TextBox ID="txtEndDate" runat="server" CssClass="txt-readonly"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblState" runat="server" Text="State"></asp:Label>
                <asp:CheckBox ID="cbWoState1" runat="server" Text="Not started" />
                <asp:CheckBox ID="cbWoState2" runat="server" Text="Running" />
                <asp:CheckBox ID="cbWoState3" runat="server" Text="Finished" />
            </div>
            <div>
                <asp:Button ID="btnQuery" runat="server" Text="Query" OnClick="btnQuery_Click" OnClientClick="CloseEditDiv('divFilter');CloseEditDiv('divMask');" CausesValidation="false" />
                <input type="button" value="Close" onclick="CloseEditDiv('divFilter');CloseEditDiv('divMask');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
