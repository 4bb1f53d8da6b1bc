<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMWOBatchReport" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>
<div id="WOBatchReportPopX" class="pop">
    <div>
        <asp:Label ID="lblRepotTitle" runat="server" Text="Batch report"></asp:Label>
        <input type="button" value="X" onclick="CloseEditDiv('WOBatchReportPopX');" />
    </div>
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server"></rsweb:ReportViewer>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
