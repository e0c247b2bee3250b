<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body>
<form id="form1" runat="server">
<w:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
<w:EditBox ID="ebDetailType" runat="server" Label="Detail" Bind="ReviewDetail.ReviewDetailType.Description" ReadOnly="true" />
<w:EditBox ID="ebDetailValue" runat="server" Label="Value" Bind="ReviewDetail.Value" ReadOnly="true" />
<w:Grid ID="gDetailLog" runat="server" Bind="ReviewDetailLog" KeyColumn="gcLogKey">
  <w:GridColumn ID="gcLogKey" runat="server" Header="" Bind="ReviewDetailLog.ReviewDetailLogKey" HideAlways="true" />
  <w:GridColumn ID="gcLogDate" runat="server" Header="Date" Bind="ReviewDetailLog.LogDateTime" />
  <w:GridColumn ID="gcLogEmployee" runat="server" Header="Employee" Bind="ReviewDetailLog.EmployeeID" />
  <w:GridColumn ID="gcLogField" runat="server" Header="Field" Bind="ReviewDetailLog.FieldName" />
  <w:GridColumn ID="gcLogOld" runat="server" Header="Old Value" Bind="ReviewDetailLog.OldValue" />
  <w:GridColumn ID="gcLogNew" runat="server" Header="New Value" Bind="ReviewDetailLog.NewValue" />
</w:Grid>
</form>
</body></html>
