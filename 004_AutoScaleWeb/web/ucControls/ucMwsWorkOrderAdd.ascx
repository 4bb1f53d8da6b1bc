<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucMwsWorkOrderAdd" %>
<div id="WOAddPopX" class="pop">
    <div>
        <asp:Label ID="lblWOAddTitle" runat="server" Text="Add work order"></asp:Label>
        <a href="#" onclick="CloseEditDiv('WOAddPopX');return false;">X</a>
    </div>
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server" OnPreRender="UpdatePanelAdd_PreRender">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblFormulaGroup" runat="server" Text="Formula group"></asp:Label>
                <asp:DropDownList ID="ddlFormulaGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFormulaGroup_SelectedIndexChanged">
                </asp:DropDownList>
                <asp:Label ID="lblFormulaCode" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
                <asp:LinkButton ID="lbtnFormulaCode" runat="server" Text="Search" OnClick="lbtnFormulaCode_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <%-- the host reads the formula code (cell 0) and the total weight (cell 2) of the selected row --%>
            <div id="divFormula">
                <asp:GridView ID="gvFormula" runat="server" AutoGenerateColumns="false" DataKeyNames="GUID"
                    OnPreRender="gvFormula_PreRender" OnRowDataBound="gvFormula_RowDataBound" OnSelectedIndexChanged="gvFormula_SelectedIndexChanged">
                    <Columns>
                        <asp:BoundField DataField="FormulaCode" HeaderText="FormulaCode" />
                        <asp:BoundField DataField="FormulaName" HeaderText="FormulaName" />
                        <asp:BoundField DataField="MaterialTotalWeight" HeaderText="MaterialTotalWeight(kg)" />
                        <asp:BoundField DataField="FormulaVersion" HeaderText="FormulaVersion" />
                        <asp:BoundField DataField="FormulaGroupNo" HeaderText="FormulaGroupNo" />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <asp:Label ID="lblOrderDate" runat="server" Text="Order date"></asp:Label>
                <asp:TextBox ID="txtOrderDate" runat="server"></asp:TextBox>
                <asp:Label ID="lblFormulaCode2" runat="server" Text="Formula"></asp:Label>
                <asp:TextBox ID="txtFormualCode2" runat="server" ReadOnly="true"></asp:TextBox>
                <asp:HiddenField ID="hidFormulaGUID" runat="server" />
                <asp:HiddenField ID="hidMaterialTotalWeight" runat="server" />
                <asp:Label ID="lblBatchs" runat="server" Text="Batches"></asp:Label>
                <asp:TextBox ID="txtBatch" runat="server"></asp:TextBox>
                <asp:Label ID="lblLine" runat="server" Text="Line"></asp:Label>
                <asp:DropDownList ID="ddlLine" runat="server">
                </asp:DropDownList>
            </div>
            <div>
                <asp:GridView ID="gvFormulaEntry" runat="server" AutoGenerateColumns="false" DataKeyNames="MaterialNo"
                    OnPreRender="gvFormulaEntry_PreRender" OnRowDataBound="gvFormulaEntry_RowDataBound">
                    <Columns>
                        <asp:BoundField DataField="ScaleNo" HeaderText="ScaleNo" />
                        <asp:BoundField DataField="StepNo" HeaderText="StepNo" />
                        <asp:BoundField DataField="MaterialNo" HeaderText="MaterialNo" />
                        <asp:BoundField DataField="PartName" HeaderText="MaterialName" />
                        <asp:BoundField DataField="MaterialWeight" HeaderText="MaterialWeight(kg)" />
                        <asp:BoundField DataField="Tolerance" HeaderText="Tolerance" />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" CausesValidation="false" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
