<%@ Page Title="aws_Formula" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="AutoScaleWeb.WebPage.aws_Formula" %>
<%-- The grid rows select themselves by __doPostBack(grid, "Select$n") from RowDataBound, which Mono does not register for event validation. --%>
<%@ Register Src="~/ucControls/ucAwsFormulaAdd.ascx" TagPrefix="uc" TagName="ucAwsFormulaAdd" %>
<%@ Register Src="~/ucControls/ucAwsFormulaCopy.ascx" TagPrefix="uc" TagName="ucAwsFormulaCopy" %>
<%@ Register Src="~/ucControls/ucAwsFormulaEdit.ascx" TagPrefix="uc" TagName="ucAwsFormulaEdit" %>
<%@ Register Src="~/ucControls/ucAwsFormulaEntryAdd.ascx" TagPrefix="uc" TagName="ucAwsFormulaEntryAdd" %>
<%@ Register Src="~/ucControls/ucAwsFormulaEntryAddManual.ascx" TagPrefix="uc" TagName="ucAwsFormulaEntryAddManual" %>
<%@ Register Src="~/ucControls/ucAwsFormulaEntryEdit.ascx" TagPrefix="uc" TagName="ucAwsFormulaEntryEdit" %>
<%@ Register Src="~/ucControls/WebUserControl1.ascx" TagPrefix="uc" TagName="WebUserControl1" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Src="~/ucControls/ucDeleteConfirm.ascx" TagPrefix="uc" TagName="ucDeleteConfirm" %>
<%@ Register Src="~/ucControls/ucGridViewPage.ascx" TagPrefix="uc" TagName="ucGridViewPage" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <%-- the user's toolbar rights (SetAuth), read by ShowAuth() --%>
    <script type="text/javascript">var AuthNOs = <%= Newtonsoft.Json.JsonConvert.SerializeObject(AuthNOs ?? new string[0]) %>;</script>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server" OnPreRender="UpdatePanel1_PreRender">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblFormulaGroup" runat="server" Text="Formula group"></asp:Label>
                <asp:DropDownList ID="ddlFromulaGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFromulaGroup_SelectedIndexChanged">
                </asp:DropDownList>
                <asp:Label ID="lblFormulaCode" runat="server" Text="Formula code/name"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
                <asp:LinkButton ID="lbtnFormulaCode" runat="server" Text="Search" OnClick="lbtnFormulaCode_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <%-- toolbar: the dialogs open on the client (data-pop); data-auth is the right a button needs --%>
            <div>
                <a href="#" data-pop="FormulaAddPopX" data-auth="A"><asp:Label ID="lblAdd" runat="server" Text="Add"></asp:Label></a>
                <asp:LinkButton ID="LbtnDelete" runat="server" OnClick="btnDelete_Click" CausesValidation="false" data-auth="D"><asp:Label ID="lblDelete" runat="server" Text="Delete"></asp:Label></asp:LinkButton>
                <a href="#" data-pop="FormulaCopyPopX" data-auth="C"><asp:Label ID="lblCopy" runat="server" Text="Copy"></asp:Label></a>
                <a href="#" data-pop="FormulaEditPopX" data-auth="E"><asp:Label ID="lblEdit" runat="server" Text="Edit"></asp:Label></a>
            </div>
            <div id="divFormula">
                <asp:GridView ID="gvFormula" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15"
                    DataKeyNames="GUID" PagerStyle-CssClass="pager"
                    OnPreRender="gvFormula_PreRender" OnPageIndexChanging="gvFormula_PageIndexChanging"
                    OnRowDataBound="gvFormula_RowDataBound" OnSelectedIndexChanged="gvFormula_SelectedIndexChanged">
                    <SelectedRowStyle CssClass="selected" />
                    <Columns>
                        <asp:BoundField DataField="FormulaCode" HeaderText="FormulaCode" />
                        <asp:BoundField DataField="FormulaName" HeaderText="FormulaName" />
                        <asp:BoundField DataField="FormulaGroupNo" HeaderText="FormulaGroupNo" />
                        <asp:BoundField DataField="MaterialTotalWeight" HeaderText="MaterialTotalWeight" />
                    </Columns>
                    <PagerTemplate>
                        <uc:ucGridViewPage ID="ucGridViewPage" runat="server" />
                    </PagerTemplate>
                </asp:GridView>
            </div>
            <div>
                <a href="#" data-pop="EntryAddPopX" data-auth="A"><asp:Label ID="lblEntryAdd" runat="server" Text="Add material"></asp:Label></a>
                <a href="#" data-pop="ManualAddPopX" data-auth="A" class="manual-scale"><asp:Label ID="lblManualMaterialAdd" runat="server" Text="Add manual material"></asp:Label></a>
                <asp:LinkButton ID="LbtnDeleteEntry" runat="server" OnClick="btnDeleteEntry_Click" CausesValidation="false" data-auth="D"><asp:Label ID="lblEntryDel" runat="server" Text="Delete material"></asp:Label></asp:LinkButton>
                <asp:LinkButton ID="btnEntryEdit" runat="server" OnClick="btnEntryEdit_Click" CausesValidation="false" data-auth="E"><asp:Label ID="lblEntryEdit" runat="server" Text="Edit material"></asp:Label></asp:LinkButton>
            </div>
            <div id="divFormulaEntry2">
                <asp:GridView ID="gvFormulaEntry" runat="server" AutoGenerateColumns="false" DataKeyNames="EntryID,ParamID"
                    OnPreRender="gvFormulaEntry_PreRender" OnRowDataBound="gvFormulaEntry_RowDataBound"
                    OnSelectedIndexChanged="gvFormulaEntry_SelectedIndexChanged">
                    <SelectedRowStyle CssClass="selected" />
                    <Columns>
                        <asp:BoundField DataField="MaterialNo" HeaderText="MaterialNo" />
                        <asp:BoundField DataField="BucketNo" HeaderText="BucketNo" />
                        <asp:BoundField DataField="MaterialWeight" HeaderText="MaterialWeight" />
                        <asp:BoundField DataField="Speed2" HeaderText="Speed2" />
                        <asp:BoundField DataField="Speed3" HeaderText="Speed3" />
                        <asp:BoundField DataField="Inching" HeaderText="Inching" />
                        <asp:BoundField DataField="DropDiff" HeaderText="DropDiff" />
                        <asp:BoundField DataField="Tolerance" HeaderText="Tolerance" />
                    </Columns>
                </asp:GridView>
            </div>
            <%-- EmptyBtn resets the dialog named in hideValue; btnMessage is pressed by ShowMessageBtn() --%>
            <asp:HiddenField ID="hideValue" runat="server" />
            <asp:LinkButton ID="EmptyBtn" runat="server" CssClass="hidden" OnClick="EmptyBtn_Click" CausesValidation="false"></asp:LinkButton>
            <asp:LinkButton ID="btnMessage" runat="server" CssClass="hidden" OnClick="btnMessage_Click" CausesValidation="false"></asp:LinkButton>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucAwsFormulaAdd ID="ucAwsFormulaAdd" runat="server" OnAddCompleted="ucAwsFormulaAdd_OnAddCompleted" />
    <uc:ucAwsFormulaCopy ID="ucAwsFormulaCopy" runat="server" OnCopyCompleted="ucAwsFormulaCopy_OnCopyCompleted" />
    <uc:ucAwsFormulaEdit ID="ucAwsFormulaEdit" runat="server" OnEditCompleted="ucAwsFormulaEdit_OnEditCompleted" />
    <uc:ucAwsFormulaEntryAdd ID="ucAwsFormulaEntryAdd" runat="server" OnAddCompleted="ucAwsFormulaEntryAdd_OnAddCompleted"
        OnMaterialSelectCompleted="ucAwsFormulaEntryAdd_OnMaterialSelectCompleted" OnBucketSelectCompleted="ucAwsFormulaEntryAdd_OnBucketSelectCompleted" />
    <uc:ucAwsFormulaEntryAddManual ID="ucAwsFormulaEntryAddManual" runat="server" OnAddCompleted="ucAwsFormulaEntryAddManual_OnAddCompleted" />
    <uc:ucAwsFormulaEntryEdit ID="ucAwsFormulaEntryEdit" runat="server" OnEditCompleted="ucAwsFormulaEntryEdit_OnEditCompleted" />
    <uc:WebUserControl1 ID="ucAwsFormulaEntryEditIntelligentMode" runat="server" OnEditCompleted="ucAwsFormulaEntryEdit_OnEditCompleted" />
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
    <uc:ucDeleteConfirm ID="ucDeleteConfirm" runat="server" OnOKCompleted="ucDeleteConfirm_OnOKCompleted" OnCancelCompleted="ucDeleteConfirm_OnCancelCompleted" />
</asp:Content>
