<%@ Page Title="Change password" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" Inherits="AutoScaleWeb.WebPage.PwdModify" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblUserID" runat="server" Text="User ID"></asp:Label>
                <%-- one's own id, from the session --%>
                <asp:TextBox ID="txtUserID" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblPwdOld" runat="server" Text="Old password"></asp:Label>
                <asp:TextBox ID="txtPwdOld" runat="server" TextMode="Password"></asp:TextBox>
                <asp:Label ID="lblPwdMsgOld" runat="server"></asp:Label>
            </div>
            <div>
                <asp:Label ID="lblPwd1" runat="server" Text="New password"></asp:Label>
                <asp:TextBox ID="txtPwd1" runat="server" TextMode="Password"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblPwd2" runat="server" Text="Repeat new password"></asp:Label>
                <asp:TextBox ID="txtPwd2" runat="server" TextMode="Password"></asp:TextBox>
                <asp:Label ID="lblPwdMsg2" runat="server"></asp:Label>
            </div>
            <div>
                <asp:Button ID="btnPwdModify" runat="server" Text="Save" OnClick="btnPwd_Click" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
</asp:Content>
