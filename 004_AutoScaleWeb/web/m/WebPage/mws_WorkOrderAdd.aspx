<%@ Page Title="mws_WorkOrderAdd" Language="C#" MasterPageFile="~/m/WebPage/NormalSite.Master" AutoEventWireup="true" Inherits="AutoScaleWeb.m.WebPage.mws_WorkOrderAdd" %>
<%@ Register Src="~/m/uc/wucMessageInfo.ascx" TagPrefix="uc" TagName="wucMessageInfo" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="head" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <div>
        <asp:Label ID="lblHome" runat="server" Text="Home"></asp:Label> &gt;
        <a href="mws_WorkOrder.aspx"><asp:Label ID="lblWorkOrderManagement" runat="server" Text="Work orders"></asp:Label></a> &gt;
        <asp:Label ID="lblWorkOrderAdd" runat="server" Text="Add"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblOrderDate" runat="server" Text="Order date"></asp:Label>
                <asp:TextBox ID="txtOrderDate" runat="server"></asp:TextBox>
            </div>
            <%-- the formula comes from mws_FormulaSelect (btnSelect) --%>
            <div>
                <asp:Label ID="lblFormulaCode" runat="server" Text="Formula"></asp:Label>
                <asp:TextBox ID="txtFormualCode0" runat="server" CssClass="txt-readonly"></asp:TextBox>
                <asp:Button ID="btnSelect" runat="server" Text="Select" OnClick="btnSelect_Click" CausesValidation="false" />
            </div>
            <div>
                <asp:Label ID="lblBatch" runat="server" Text="Batches"></asp:Label>
                <asp:TextBox ID="txtBatch" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblLine" runat="server" Text="Line"></asp:Label>
                <asp:DropDownList ID="ddlLine" runat="server">
                </asp:DropDownList>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
            </div>
            <div>
                <asp:Label ID="lblFormulaEntry" runat="server" Text="Materials"></asp:Label>
            </div>
            <asp:Repeater ID="RptWorkOrderEntry" runat="server">
                <ItemTemplate>
                    <div class="item">
                        <div class="item-title">
                            <asp:Label ID="lblMaterialNo" runat="server" Text="MaterialNo"></asp:Label>
                            <%# Eval("MaterialNo") %> <%# Eval("PartName") %>
                        </div>
                        <div class="item-body">
                            <div><asp:Label ID="lblScaleNo" runat="server" Text="ScaleNo"></asp:Label> <%# Eval("ScaleNo") %></div>
                            <div><asp:Label ID="lblStepNo" runat="server" Text="StepNo"></asp:Label> <%# Eval("StepNo") %></div>
                            <div><asp:Label ID="lblMaterialWeight" runat="server" Text="MaterialWeight(kg)"></asp:Label> <%# Eval("MaterialWeight") %></div>
                        </div>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:wucMessageInfo ID="wucMessageInfo" runat="server" OnCancelCompleted="wucMessageInfo_CancelCompleted" />
</asp:Content>
