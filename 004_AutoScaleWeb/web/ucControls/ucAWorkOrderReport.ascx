<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucAWorkOrderReport" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>
<div id="ReportPopX" class="pop">
    <div>
        <asp:Label ID="lblRepotTitle" runat="server" Text="Work order report"></asp:Label>
        <input type="button" value="X" onclick="CloseEditDiv('ReportPopX');" />
    </div>
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server"></rsweb:ReportViewer>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
