<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:Grid ID="gridLicenseDetails" runat="server" Bind="Review.TradeLicense.Details" KeyColumn="gcLicenseDetailKey" AllowDelete="true" AddMethod="OnAddDetail">
  <w:GridColumn ID="gcLicenseDetailKey" runat="server" Header="" Bind="LicenseDetail.LicenseDetailKey" HideAlways="true" />
  <w:GridColumn ID="gcLicenseDetailType" runat="server" Header="Detail" Bind="LicenseDetail.LicenseDetailType.Description" />
  <w:GridColumn ID="gcLicenseDetailValue" runat="server" Header="Value" Bind="LicenseDetail.Value" />
</w:Grid>
<w:Button ID="btnEditDetail" runat="server" Text="Edit" Method="OnEditDetail" />
