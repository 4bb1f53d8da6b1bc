<%@ Control Language="C#" AutoEventWireup="true" Inherits="AutoScaleWeb.m.uc.wucWorkOrderModBatch" %>
<div id="divMaskModifyBatch" class="mask"></div>
<div id="divModifyBatch" class="pop">
    <asp:UpdatePanel ID="ucUpdatePanel" runat="server">
        <ContentTemplate>
            <div>
                <asp:Label ID="lblModBatchTitle" runat="server" Text="Change target batches"></asp:Label>
                <asp:HiddenField ID="hfWoID" runat="server" />
            </div>
            <div>
                <asp:Label ID="lblWorkOrder" runat="server" Text="Work order"></asp:Label>
                <asp:TextBox ID="txtWorkOrder" runat="server" ReadOnly="true"></asp:TextBox>
            </div>
            <div>
                <asp:Label ID="lblWorkOrderBatch" runat="server" Text="Target batches"></asp:Label>
                <asp:TextBox ID="txtWorkOrderBatch" runat="server"></asp:TextBox>
            </div>
            <div>
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" OnClientClick="CloseEditDiv('divModifyBatch');CloseEditDiv('divMaskModifyBatch');" CausesValidation="false" />
                <input type="button" value="Close" onclick="CloseEditDiv('divModifyBatch');CloseEditDiv('divMaskModifyBatch');" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</div>
