<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbLicenseDetail" runat="server">
  <w:Button ID="btnEdit" runat="server" Text="Edit Selected" Method="OnEdit" />
  <w:Button ID="btnSave" runat="server" Text="Save" Method="OnSave" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="CloseView" />
</w:NavigationBar>
<w:EditBox ID="ebLicenseNumber" runat="server" Label="License #" Bind="TradeLicense.LicenseNumber" ReadOnly="true" />
<w:Grid ID="gDetails" runat="server" Bind="TradeLicense.Details" KeyColumn="gcDetailKey">
  <w:GridColumn ID="gcDetailKey" runat="server" Header="" Bind="LicenseDetail.LicenseDetailKey" HideAlways="true" />
  <w:GridColumn ID="gcDetailType" runat="server" Header="Detail" Bind="LicenseDetail.LicenseDetailType.Description" />
  <w:GridColumn ID="gcDetailValue" runat="server" Header="Value" Bind="LicenseDetail.Value" />
</w:Grid>
<w:EditBox ID="ebDetailType" runat="server" Label="Detail" Bind="LicenseDetail.LicenseDetailType.Description" ReadOnly="true" />
<w:EditBox ID="ebDetailValue" runat="server" Label="Value" Bind="LicenseDetail.Value" />
</form>
</body></html>
