<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMWOBatchCurveComparison" %>
<%@ Register Assembly="System.Web.DataVisualization" Namespace="System.Web.UI.DataVisualization.Charting" TagPrefix="asp" %>
<div id="CurveComparisonPopX" class="pop">
    <div>
        <asp:Label ID="lblCurveComparisonTitle" runat="server" Text="Batch curve comparison"></asp:Label>
        <input type="button" value="X" onclick="CloseEditDiv('CurveComparisonPopX');" />
    </div>
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="hidWorkOrderNo1" runat="server" />
            <asp:HiddenField ID="hidBatch1" runat="server" />
            <asp:HiddenField ID="hidFCode1" runat="server" />
            <asp:HiddenField ID="hidFName1" runat="server" />
            <asp:HiddenField ID="hidWorkOrderNo2" runat="server" />
            <asp:HiddenField ID="hidBatch2" runat="server" />
            <asp:HiddenField ID="hidFCode2" runat="server" />
            <asp:HiddenField ID="hidFName2" runat="server" />
            <asp:HiddenField ID="hidCurveType" runat="server" />
            <asp:HiddenField ID="hidCurveTypeText" runat="server" />
            <div>
                <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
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
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
