<%@ Page Title="Batch curves" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_Rpt_WorkOrderGraph" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <asp:Label ID="lbbatch" runat="server" Text="Batch curves"></asp:Label>
        &gt; <asp:Label ID="lblBatchGraph" runat="server"></asp:Label>
        <asp:LinkButton ID="lbBack" runat="server" Text="Back" OnClick="lbBack_Click" CausesValidation="false"></asp:LinkButton>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div class="item">
                <div class="item-title">
                    <asp:Label ID="lblBatchCurveComparison" runat="server" Text="Batch curve comparison"></asp:Label>
                </div>
                <div class="item-body">
                    <div>
                        <asp:Label ID="lblCurveType" runat="server" Text="CurveType"></asp:Label>
                        <asp:DropDownList ID="ddlCurveType" runat="server"></asp:DropDownList>
                        <asp:Button ID="btnQueryCurveComparison" runat="server" Text="Compare" OnClick="btnQueryCurveComparison_Click" />
                    </div>
                    <div>
                        <asp:Label ID="lb1Batch" runat="server" Text="Batch"></asp:Label>
                        <asp:DropDownList ID="ddlBatch" runat="server"></asp:DropDownList>
                    </div>
                    <div>
                        <asp:Button ID="btnCurve1Assignment" runat="server" Text="Curve 1" OnClick="btnCurve1Assignment_Click" />
                        <asp:Panel ID="pnlCurve1" runat="server">
                            <asp:Label ID="lblWorkOrder1" runat="server" Text="WorkOrderNo"></asp:Label>
                            <asp:TextBox ID="txtWorkOrderNo1" runat="server"></asp:TextBox>
                            <asp:HiddenField ID="hidFormulaCode1" runat="server" />
                            <asp:HiddenField ID="hidFormulaName1" runat="server" />
                            <asp:Label ID="lblBatchNo1" runat="server" Text="Batch"></asp:Label>
                            <asp:TextBox ID="txtBatch1" runat="server"></asp:TextBox>
                        </asp:Panel>
                    </div>
                    <div>
                        <asp:Button ID="btnCurve2Assignment" runat="server" Text="Curve 2" OnClick="btnCurve2Assignment_Click" />
                        <asp:Panel ID="pnlCurve2" runat="server">
                            <asp:Label ID="lblWorkOrder2" runat="server" Text="WorkOrderNo"></asp:Label>
                            <asp:TextBox ID="txtWorkOrderNo2" runat="server"></asp:TextBox>
                            <asp:HiddenField ID="hidFormulaCode2" runat="server" />
                            <asp:HiddenField ID="hidFormulaName2" runat="server" />
                            <asp:Label ID="lblBatchNo2" runat="server" Text="Batch"></asp:Label>
                            <asp:TextBox ID="txtBatch2" runat="server"></asp:TextBox>
                        </asp:Panel>
                    </div>
                </div>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
