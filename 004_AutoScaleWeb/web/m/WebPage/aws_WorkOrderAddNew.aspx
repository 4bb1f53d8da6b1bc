<%@ Page Title="New work order" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.aws_WorkOrderAddNew" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label>
        &gt;
        <a href="aws_WorkOrder.aspx"><asp:Label ID="lblWorkOrderManagement" runat="server" Text="Work orders"></asp:Label></a>
        &gt;
        <asp:Label ID="lblWorkOrderAdd" runat="server" Text="New work order"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblOrderDate" runat="server" Text="Order date"></asp:Label>
                <asp:TextBox ID="txtOrderDate" runat="server" CssClass="txt-readonly"></asp:TextBox>
            </div>
            <%-- the formula is picked on aws_FormulaSelect (btnSelect) --%>
            <div>
                <asp:Label ID="lblFormulaCode" runat="server" Text="Formula"></asp:Label>
                <asp:TextBox ID="txtFormualCode" runat="server" CssClass="txt-readonly"></asp:TextBox>
                <asp:Button ID="btnSelect" runat="server" Text="Select" OnClick="btnSelect_Click" CausesValidation="false" />
            </div>
            <div>
                <asp:Label ID="lblBatch" runat="server" Text="Batches"></asp:Label>
                <asp:TextBox ID="txtBatch" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
            </div>
            <div>
                <asp:Label ID="lblFormulaEntry" runat="server" Text="Formula entries"></asp:Label>
            </div>
            <asp:Repeater ID="RptWorkOrderEntry" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <%# Eval("MaterialNo") %> <%# Eval("PartName") %>
                        </div>
                        <div class="item-body">
                            <div>
                                <asp:Label ID="lblMaterialWeight" runat="server" Text="Weight(g)"></asp:Label>
                                <%# Eval("MaterialWeight") %>
                            </div>
                            <div>
                                <asp:Label ID="lblBucketNo" runat="server" Text="Bucket"></asp:Label>
                                <%# Eval("BucketNo") %>
                            </div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
