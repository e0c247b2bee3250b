<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnOk" runat="server" Text="OK" Method="OnSelect" />
  <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="CloseView" />
</w:NavigationBar>
<w:Grid ID="gList" runat="server" Bind="List" KeyColumn="gcLicenseNumber">
  <w:GridColumn ID="gcLicenseNumber" runat="server" Header="License #" Bind="TradeLicense.LicenseNumber" />
  <w:GridColumn ID="gcBusinessName" runat="server" Header="Business" Bind="TradeLicense.BusinessName" />
  <w:GridColumn ID="gcLicenseType" runat="server" Header="License Type" Bind="TradeLicense.LicenseType.LicenseType" />
  <w:GridColumn ID="gcStatus" runat="server" Header="Status" Bind="TradeLicense.TradeStatus.Code" />
</w:Grid>
</form>
</body></html>
