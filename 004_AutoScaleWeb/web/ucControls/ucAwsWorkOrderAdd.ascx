<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.ucControls.ucAwsWorkOrderAdd" %>
<div id="WOAddPopX" class="pop">
    <div>
        <asp:Label ID="lblAddTitle" runat="server" Text="New work order"></asp:Label>
    </div>
    <asp:UpdatePanel ID="UpdatePanelAdd" runat="server" OnPreRender="UpdatePanelAdd_PreRender">
        <ContentTemplate>
            <asp:HiddenField ID="hidGUID" runat="server" />
            <asp:HiddenField ID="hidFCode" runat="server" />
            <div>
                <asp:Label ID="lblFormulaGroup" runat="server" Text="Formula group"></asp:Label>
                <asp:DropDownList ID="ddlFromulaGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFromulaGroup_SelectedIndexChanged">
                </asp:DropDownList>
                <asp:Label ID="lblFormulaCode" runat="server" Text="Formula code"></asp:Label>
                <asp:TextBox ID="txtFormulaCode" runat="server"></asp:TextBox>
                <asp:LinkButton ID="lbtnFormulaCode" runat="server" Text="Find" OnClick="lbtnFormulaCode_Click" CausesValidation="false"></asp:LinkButton>
            </div>
            <%-- a click on a formula row selects it: its entries are shown below --%>
            <div id="divFormula">
                <asp:GridView ID="gvFormula" runat="server" AutoGenerateColumns="false" DataKeyNames="GUID"
                    OnPreRender="gvFormula_PreRender" OnRowDataBound="gvFormula_RowDataBound" OnSelectedIndexChanged="gvFormula_SelectedIndexChanged">
                    <Columns>
                        <asp:BoundField DataField="FormulaCode" HeaderText="FormulaCode" />
                        <asp:BoundField DataField="FormulaName" HeaderText="FormulaName" />
                        <asp:BoundField DataField="FormulaVersion" HeaderText="FormulaVersion" />
                        <asp:BoundField DataField="MaterialTotalWeight" HeaderText="TotalWeight(g)" />
                        <asp:BoundField DataField="FormulaGroupNo" HeaderText="FormulaGroup" />
                    </Columns>
                    <SelectedRowStyle CssClass="selected" />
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
            </div>
            <div>
                <asp:GridView ID="gvFormulaEntry" runat="server" AutoGenerateColumns="false" DataKeyNames="MaterialNo"
                    OnPreRender="gvFormulaEntry_PreRender" OnRowDataBound="gvFormulaEntry_RowDataBound">
                    <Columns>
                        <asp:BoundField DataField="MaterialNo" HeaderText="Material" />
                        <asp:BoundField DataField="MaterialWeight" HeaderText="Weight(g)" />
                        <asp:BoundField DataField="BucketNo" HeaderText="Bucket" />
                        <asp:BoundField DataField="Speed2" HeaderText="Speed2" />
                        <asp:BoundField DataField="Speed3" HeaderText="Speed3" />
                        <asp:BoundField DataField="Tolerance" HeaderText="Tolerance" />
                        <asp:BoundField DataField="DropDiff" HeaderText="DropDiff" />
                        <asp:BoundField DataField="Inching" HeaderText="Inching" />
                    </Columns>
                </asp:GridView>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" OnClientClick="CloseEditDiv('WOAddPopX');" CausesValidation="false" />
                <input type="button" value="Close" onclick="CloseEditDiv('WOAddPopX');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
