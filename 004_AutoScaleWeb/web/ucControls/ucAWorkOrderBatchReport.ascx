<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucAWorkOrderBatchReport" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>
<div id="BatchReportPopX" class="pop">
    <div>
        <asp:Label ID="lblRepotTitle" runat="server" Text="Batch report"></asp:Label>
        <input type="button" value="X" onclick="CloseEditDiv('BatchReportPopX');" />
    </div>
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server"></rsweb:ReportViewer>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
