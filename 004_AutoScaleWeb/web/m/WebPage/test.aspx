<%@ Page Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.test" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>test</title>
    <link href="/Content/site.css" rel="stylesheet" type="text/css" />
    <script src="/Scripts/jquery.min.js" type="text/javascript"></script>
    <script src="/Scripts/AutoScaleWeb.js" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <asp:Label ID="lblFilter" runat="server"></asp:Label>
        </div>
    </form>
</body>
</html>
