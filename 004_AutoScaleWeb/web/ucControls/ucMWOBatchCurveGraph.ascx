<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMWOBatchCurveGraph" %>
<%@ Register Assembly="System.Web.DataVisualization" Namespace="System.Web.UI.DataVisualization.Charting" TagPrefix="asp" %>
<div id="CurveGraphPopX" class="pop">
    <div>
        <asp:Label ID="lblRepotTitle" runat="server" Text="Batch curve"></asp:Label>
        <input type="button" value="X" onclick="CloseEditDiv('CurveGraphPopX');" />
    </div>
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="hidWorkOrderNo" runat="server" />
            <asp:HiddenField ID="hidBatch" runat="server" />
            <asp:HiddenField ID="hidFCode" runat="server" />
            <asp:HiddenField ID="hidFName" runat="server" />
            <asp:LinkButton ID="btnMessage" runat="server" CssClass="hidden" CausesValidation="false"></asp:LinkButton>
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
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
