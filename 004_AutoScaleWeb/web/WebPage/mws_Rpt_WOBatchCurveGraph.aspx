<%@ Page Title="Batch curve" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" Inherits="AutoScaleWeb.WebPage.mws_Rpt_WOBatchCurveGraph" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Assembly="System.Web.DataVisualization" Namespace="System.Web.UI.DataVisualization.Charting" TagPrefix="asp" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="hidWorkOrderNo" runat="server" />
            <asp:HiddenField ID="hidBatch" runat="server" />
            <asp:HiddenField ID="hidFCode" runat="server" />
            <asp:HiddenField ID="hidFName" runat="server" />
            <div>
                <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
                <asp:CheckBox ID="chkPressure" runat="server" Text="Pressure" Checked="true" AutoPostBack="true" OnCheckedChanged="chkPressure_CheckedChanged" />
                <asp:CheckBox ID="chkSpeed" runat="server" Text="Speed" Checked="true" AutoPostBack="true" OnCheckedChanged="chkSpeed_CheckedChanged" />
                <asp:CheckBox ID="chkTemperature" runat="server" Text="Temperature" Checked="true" AutoPostBack="true" OnCheckedChanged="chkTemperature_CheckedChanged" />
                <asp:CheckBox ID="chkPower" runat="server" Text="Power" Checked="true" AutoPostBack="true" OnCheckedChanged="chkPower_CheckedChanged" />
                <asp:CheckBox ID="chkCurrent" runat="server" Text="Current" Checked="true" AutoPostBack="true" OnCheckedChanged="chkCurrent_CheckedChanged" />
            </div>
            <div>
                <asp:Label ID="lblMomentSelect" runat="server" Text="Moment (s)"></asp:Label>
                <asp:Button ID="btnSubtract" runat="server" Text="-" OnClick="btnSubtract_Click" />
                <asp:TextBox ID="txtCurrentCursorX" runat="server" ReadOnly="true"></asp:TextBox>
                <asp:Label ID="lblTotal" runat="server"></asp:Label>
                <asp:Button ID="btnAdd" runat="server" Text="+" OnClick="btnAdd_Click" />
            </div>
            <asp:Chart ID="chartCurveGraph" runat="server" Width="900px" Height="450px">
                <ChartAreas>
                    <asp:ChartArea Name="ChartArea1" />
                </ChartAreas>
                <Legends>
                    <asp:Legend Name="Legend1" />
                </Legends>
            </asp:Chart>
            <%-- pressed by ShowMessageBtn() to show the message after the page has loaded --%>
            <asp:LinkButton ID="btnMessage" runat="server" CssClass="hidden" OnClick="btnMessage_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
        <Triggers>
            <asp:PostBackTrigger ControlID="btnExport" />
        </Triggers>
    </asp:UpdatePanel>
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
</asp:Content>
