<%@ Page Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.Login" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>AutoScaleWeb</title>
    <link href="/Content/site.css" rel="stylesheet" type="text/css" />
    <script src="/Scripts/jquery.min.js" type="text/javascript"></script>
    <script src="/Scripts/AutoScaleWeb.js" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <asp:Label ID="lblTitle" runat="server" Text="AutoScaleWeb"></asp:Label>
            <asp:Label ID="lblWebPageName" runat="server" Text="Login"></asp:Label>
        </div>
        <div>
            <asp:Label ID="lblUserID" runat="server" Text="User ID"></asp:Label>
            <asp:TextBox ID="txtUserID" runat="server"></asp:TextBox>
            <asp:Label ID="lblUserMsg" runat="server"></asp:Label>
        </div>
        <div>
            <asp:Label ID="lblPwd" runat="server" Text="Password"></asp:Label>
            <asp:TextBox ID="txtPwd" runat="server" TextMode="Password"></asp:TextBox>
            <asp:Label ID="lblPwdMsg" runat="server"></asp:Label>
        </div>
        <div>
            <asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
        </div>
        <div>
            <asp:Label ID="lblSysVer" runat="server"></asp:Label>
            <asp:Label ID="lblAlmeLin" runat="server"></asp:Label>
        </div>
    </form>
</body>
</html>
