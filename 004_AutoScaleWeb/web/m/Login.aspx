<%@ Page Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.Login" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>AutoScaleWeb</title>
    <link href="/Content/site.css" rel="stylesheet" type="text/css" />
    <script src="/Scripts/jquery.min.js" type="text/javascript"></script>
    <script src="/Scripts/AutoScaleWeb.js" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server">
        </asp:ScriptManager>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <div>
                    <asp:TextBox ID="txtUserID" runat="server"></asp:TextBox>
                </div>
                <div>
                    <asp:TextBox ID="txtPwd" runat="server" TextMode="Password"></asp:TextBox>
                </div>
                <div>
                    <asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
                </div>
                <div>
                    <asp:LinkButton ID="lbCN" runat="server" Text="简体中文" OnClick="SwitchLanguage" CausesValidation="false"></asp:LinkButton>
                    <asp:LinkButton ID="lbTW" runat="server" Text="繁體中文" OnClick="SwitchLanguage" CausesValidation="false"></asp:LinkButton>
                    <asp:LinkButton ID="lbUS" runat="server" Text="English" OnClick="SwitchLanguage" CausesValidation="false"></asp:LinkButton>
                    <asp:LinkButton ID="lbID" runat="server" Text="Bahasa Indonesia" OnClick="SwitchLanguage" CausesValidation="false"></asp:LinkButton>
                    <asp:LinkButton ID="lbVN" runat="server" Text="Tiếng Việt" OnClick="SwitchLanguage" CausesValidation="false"></asp:LinkButton>
                    <asp:LinkButton ID="lbTH" runat="server" Text="ไทย" OnClick="SwitchLanguage" CausesValidation="false"></asp:LinkButton>
                </div>
            </ContentTemplate>
            <Triggers>
                <%-- the login redirects: a full post back --%>
                <asp:PostBackTrigger ControlID="btnLogin" />
            </Triggers>
        </asp:UpdatePanel>
    </form>
</body>
</html>
