<%@ Page Title="mws_Formula" Language="C#" MasterPageFile="~/WebPage/MasterPage.master" AutoEventWireup="true" EnableEventValidation="false" Inherits="AutoScaleWeb.WebPage.mws_Formula" %>
<%@ MasterType VirtualPath="~/WebPage/MasterPage.master" %>
<%@ Register Src="~/ucControls/ucMessageInfo.ascx" TagPrefix="uc" TagName="ucMessageInfo" %>
<%@ Register Src="~/ucControls/ucDeleteConfirm.ascx" TagPrefix="uc" TagName="ucDeleteConfirm" %>
<%@ Register Src="~/ucControls/ucGridViewPage.ascx" TagPrefix="uc" TagName="ucGridViewPage" %>
<%@ Register Src="~/ucControls/ucMwsFormulaAdd.ascx" TagPrefix="uc" TagName="ucMwsFormulaAdd" %>
<%@ Register Src="~/ucControls/ucMwsFormulaCopy.ascx" TagPrefix="uc" TagName="ucMwsFormulaCopy" %>
<%@ Register Src="~/ucControls/ucMwsFormulaEdit.ascx" TagPrefix="uc" TagName="ucMwsFormulaEdit" %>
<%@ Register Src="~/ucControls/ucMwsFormulaEntryAdd.ascx" TagPrefix="uc" TagName="ucMwsFormulaEntryAdd" %>
<%@ Register Src="~/ucControls/ucMwsPartsSearch.ascx" TagPrefix="uc" TagName="ucMwsPartsSearch" %>
<%@ Register Src="~/ucControls/ucMwsFormulaEntryEdit.ascx" TagPrefix="uc" TagName="ucMwsFormulaEntryEdit" %>
<%@ Register Src="~/ucControls/ucMwsFormulaProcessAdd.ascx" TagPrefix="uc" TagName="ucMwsFormulaProcessAdd" %>
<%@ Register Src="~/ucControls/ucMwsFormulaProcessEdit.ascx" TagPrefix="uc" TagName="ucMwsFormulaProcessEdit" %>

<asp:Content ID="ContentHead" ContentPlaceHolderID="cphPageHead" runat="server">
    <script type="text/javascript">var AuthNOs = <%= Newtonsoft.Json.JsonConvert.SerializeObject(AuthNOs ?? new string[0]) %>;</script>
</asp:Content>
<asp:Content ID="ContentBody" ContentPlaceHolderID="cphPageBody" runat="server">
    <%-- the grids post Select$n from their rows (GetPostBackClientHyperlink registers no event validation) --%>
    <asp:ScriptManager ID="ScriptManager1" runat="server">
    </asp:ScriptManager>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <%-- EmptyBtn resets the fields of the dialog named by hideValue (EmptyAndShow) --%>
            <asp:HiddenField ID="hideValue" runat="server" />
            <asp:LinkButton ID="EmptyBtn" runat="server" CssClass="hidden" OnClick="EmptyBtn_Click" CausesValidation="false"></asp:LinkButton>
            <%-- pressed by ShowMessageBtn() to show the message after the page has loaded --%>
            <asp:LinkButton ID="btnMessage" runat="server" CssClass="hidden" OnClick="btnMessage_Click" CausesValidation="false"></asp:LinkButton>
            <div>
                <asp:Label ID="lblFormulaGroup" runat="server" Text="Formula group"></asp:Label>
                <asp:DropDownList ID="ddlFromulaGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFromulaGroup_SelectedIndexChanged">
                </asp:DropDownList>
                <asp:Label ID="lblFormulaCode" runat="server" Text="Formula code/name"></asp:Label>
                <asp:TextBox ID="txtFormulaCodes" runat="server"></asp:TextBox>
                <asp:LinkButton ID="lbtnFormulaCode" runat="server" Text="Search" OnClick="lbtnFormulaCode_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <div>
                <a href="#" data-auth="A" onclick="return EmptyAndShow('tsmiAdd','cphPageBody_ucMwsFormulaAdd_EditPopX');"><asp:Label ID="lblAdd" runat="server" Text="Add"></asp:Label></a>
                <a href="#" data-auth="C" onclick="return EmptyAndShow('tsmiCopy','CopyPopX');"><asp:Label ID="lblCopy" runat="server" Text="Copy"></asp:Label></a>
                <a href="#" data-auth="E" onclick="return EmptyAndShow('tsmiEdit','FoEditPopX');"><asp:Label ID="lblEdit" runat="server" Text="Edit"></asp:Label></a>
                <asp:LinkButton ID="lbtnDelete" runat="server" data-auth="D" OnClick="btnDelete_Click" CausesValidation="false"><asp:Label ID="lblDelete" runat="server" Text="Delete"></asp:Label></asp:LinkButton>
                <asp:LinkButton ID="lbtnVerify" runat="server" data-auth="V" OnClick="btnVerify_Click" CausesValidation="false"><asp:Label ID="lblVerify" runat="server" Text="Review / un-review"></asp:Label></asp:LinkButton>
            </div>
            <div id="divFormula">
                <%-- a click on a row selects the formula (gvFormula_RowDataBound) --%>
                <asp:GridView ID="gvFormula" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15" PagerStyle-CssClass="pager"
                    OnSelectedIndexChanged="gvFormula_SelectedIndexChanged" OnPageIndexChanging="gvFormula_PageIndexChanging"
                    OnRowDataBound="gvFormula_RowDataBound" OnPreRender="gvFormula_PreRender">
                    <SelectedRowStyle CssClass="selected" />
                    <Columns>
                        <asp:BoundField DataField="FormulaCode" HeaderText="Formula code" />
                        <asp:BoundField DataField="FormulaName" HeaderText="Formula name" />
                        <asp:BoundField DataField="FormulaGroupNo" HeaderText="Formula group" />
                        <asp:BoundField DataField="MaterialTotalWeight" HeaderText="Total weight(kg)" />
                        <asp:TemplateField HeaderText="Reviewed">
                            <ItemTemplate>
                                <asp:CheckBox ID="chkReviewState" runat="server" Enabled="false" />
                                <asp:HiddenField ID="hidReviewState" runat="server" Value='<%# Eval("ReviewState") %>' />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:BoundField DataField="ReviewTime" HeaderText="Review time" />
                        <asp:BoundField DataField="UpdateTime" HeaderText="Update time" />
                    </Columns>
                    <PagerTemplate>
                        <uc:ucGridViewPage ID="ucGridViewPage" runat="server" />
                    </PagerTemplate>
                </asp:GridView>
            </div>
            <div>
                <a href="#" data-auth="A" onclick="return EmptyAndShow('tsmiAddEntry','EntryAddPopX');"><asp:Label ID="lblAddEntry" runat="server" Text="Add material"></asp:Label></a>
                <span data-auth="E"><asp:Button ID="btnEntryEdit" runat="server" Text="Edit material" OnClick="btnEntryEdit_Click" OnClientClick="return EmptyAndShow('tsmiEditEntry','EntryEditPopX');" CausesValidation="false" /><asp:Label ID="lblEntryEdit" runat="server" CssClass="hidden" Text="Edit material"></asp:Label></span>
                <asp:LinkButton ID="lbtnDeleteEntry" runat="server" data-auth="D" OnClick="btnDeleteEntry_Click" CausesValidation="false"><asp:Label ID="lblDeleteEntry" runat="server" Text="Delete material"></asp:Label></asp:LinkButton>
            </div>
            <div id="divFormulaEntry">
                <asp:GridView ID="gvFormulaEntry" runat="server" AutoGenerateColumns="false"
                    OnSelectedIndexChanged="gvFormulaEntry_SelectedIndexChanged" OnRowDataBound="gvFormulaEntry_RowDataBound" OnPreRender="gvFormulaEntry_PreRender">
                    <SelectedRowStyle CssClass="selected" />
                    <Columns>
                        <asp:BoundField DataField="MaterialNo" HeaderText="Material" />
                        <asp:BoundField DataField="PartName" HeaderText="Material name" />
                        <asp:BoundField DataField="ScaleNo" HeaderText="Scale" />
                        <asp:BoundField DataField="MaterialWeight" HeaderText="Weight(kg)" />
                        <asp:BoundField DataField="StepNo" HeaderText="Step" />
                        <asp:BoundField DataField="Speed1" HeaderText="Speed 1" />
                        <asp:BoundField DataField="DropDiff" HeaderText="Drop" />
                        <asp:BoundField DataField="Tolerance" HeaderText="Tolerance" />
                        <asp:BoundField DataField="Inch" HeaderText="Inching" />
                        <asp:BoundField DataField="WeighingSequenceNo" HeaderText="Weighing sequence no." />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <a href="#" data-auth="A" onclick="return EmptyAndShow('tsmiAddProcess','ProcessAddPopX');"><asp:Label ID="lblAddProcess" runat="server" Text="Add step"></asp:Label></a>
                <span data-auth="E"><asp:Button ID="btnEditProcess" runat="server" Text="Edit step" OnClick="btnEditProcess_Click" OnClientClick="return EmptyAndShow('tsmiEditProcess','ProcessEditPopX');" CausesValidation="false" /><asp:Label ID="lblEditProcess" runat="server" CssClass="hidden" Text="Edit step"></asp:Label></span>
                <asp:LinkButton ID="lbtnDeleteProcess" runat="server" data-auth="D" OnClick="btnDeleteProcess_Click" CausesValidation="false"><asp:Label ID="lblDeleteProcess" runat="server" Text="Delete step"></asp:Label></asp:LinkButton>
                <span data-auth="E"><asp:Button ID="btnUp" runat="server" Text="Up" OnClick="btnUp_Click" CausesValidation="false" /><asp:Label ID="lblUp" runat="server" CssClass="hidden" Text="Up"></asp:Label></span>
                <span data-auth="E"><asp:Button ID="btnDown" runat="server" Text="Down" OnClick="btnDown_Click" CausesValidation="false" /><asp:Label ID="lblDown" runat="server" CssClass="hidden" Text="Down"></asp:Label></span>
                <span data-auth="E"><asp:Button ID="btnSwitchFeedType" runat="server" Text="Switch feed type" OnClick="btnSwitchFeedType_Click" CausesValidation="false" /><asp:Label ID="lblSwitchFeedType" runat="server" CssClass="hidden" Text="Switch feed type"></asp:Label></span>
            </div>
            <div id="divProcessEntry">
                <asp:GridView ID="gvProcessEntry" runat="server" AutoGenerateColumns="false"
                    OnSelectedIndexChanged="gvProcessEntry_SelectedIndexChanged" OnRowDataBound="gvProcessEntry_RowDataBound" OnPreRender="gvProcessEntry_PreRender">
                    <SelectedRowStyle CssClass="selected" />
                    <Columns>
                        <asp:BoundField DataField="SN" HeaderText="SN" />
                        <asp:TemplateField HeaderText="Action">
                            <ItemTemplate>
                                <asp:Label ID="lblActionID" runat="server"></asp:Label>
                                <asp:HiddenField ID="hidActionID" runat="server" Value='<%# Eval("ActionID") %>' />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:BoundField DataField="MixingTime" HeaderText="Mixing time(s)" />
                        <asp:BoundField DataField="MixingTemp" HeaderText="Mixing temperature" />
                        <asp:BoundField DataField="RotateSpeed" HeaderText="Rotor speed" />
                        <asp:BoundField DataField="Pressure" HeaderText="Ram pressure" />
                        <asp:TemplateField HeaderText="Feed platform">
                            <ItemTemplate>
                                <asp:Label ID="lblPlatform" runat="server"></asp:Label>
                                <asp:HiddenField ID="hidPlatformID" runat="server" Value='<%# Eval("PlatformID") %>' />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Closing condition">
                            <ItemTemplate>
                                <asp:Label ID="lblClosingCondition" runat="server"></asp:Label>
                                <asp:HiddenField ID="hidClosingConditionID" runat="server" Value='<%# Eval("ClosingConditionID") %>' />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:BoundField DataField="TurningTimes" HeaderText="Turning times" />
                        <asp:BoundField DataField="RisingTime" HeaderText="Rising time(s)" />
                        <asp:BoundField DataField="FallingTime" HeaderText="Falling time(s)" />
                    </Columns>
                </asp:GridView>
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <uc:ucMwsFormulaAdd ID="ucMwsFormulaAdd" runat="server" OnFoAddSave="ucMwsFormulaAdd_FoAddSave" />
    <uc:ucMwsFormulaCopy ID="ucMwsFormulaCopy" runat="server" OnFoAddSave="ucMwsFormulaCopy_FoAddSave" />
    <uc:ucMwsFormulaEdit ID="ucMwsFormulaEdit" runat="server" OnFoEditSave="ucMwsFormulaEdit_FoEditSave" />
    <uc:ucMwsFormulaEntryAdd ID="ucMwsFormulaEntryAdd" runat="server" OnFoAddSave="ucMwsFormulaEntryAdd_FoAddSave"
        OnSelectScaleNo="ucMwsFormulaEntryAdd_SelectScaleNo" OnMaterialSelect="ucMwsFormulaEntryAdd_MaterialSelect" />
    <uc:ucMwsPartsSearch ID="ucMwsPartsSearch" runat="server" OnSelectParts="ucMwsPartsSearch_SelectParts" />
    <uc:ucMwsFormulaEntryEdit ID="ucMwsFormulaEntryEdit" runat="server" OnFoEditSave="ucMwsFormulaEntryEdit_FoEditSave" />
    <uc:ucMwsFormulaProcessAdd ID="ucMwsFormulaProcessAdd" runat="server" OnFoAddSave="ucMwsFormulaProcessAdd_FoAddSave" />
    <uc:ucMwsFormulaProcessEdit ID="ucMwsFormulaProcessEdit" runat="server" OnFoEditSave="ucMwsFormulaProcessEdit_FoEditSave" />
    <uc:ucDeleteConfirm ID="ucDeleteConfirm" runat="server" OnOKCompleted="ucDeleteConfirm_OKCompleted" OnCancelCompleted="ucDeleteConfirm_CancelCompleted" />
    <uc:ucMessageInfo ID="ucMessageInfo" runat="server" OnCancelCompleted="ucMessageInfo_CancelCompleted" />
</asp:Content>
