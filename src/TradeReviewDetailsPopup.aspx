<%@ Page Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewDetailsPopup" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="PageNavBar" runat="server">
  <w:Button ID="button1" runat="server" Text="OK" Method="OnSelect" />
  <w:Button ID="button2" runat="server" Text="Cancel" Method="CloseView" />
</w:NavigationBar>
<w:Grid ID="ReviewDetailTypeGrid" runat="server" Bind="List" KeyColumn="gridColumn1">
  <w:GridColumn ID="gridColumn1" runat="server" Header="" Bind="ReviewDetailType.ReviewDetailTypeKey" HideAlways="true" />
  <w:GridColumn ID="intName" runat="server" Header="Detail" Bind="ReviewDetailType.Description" />
</w:Grid>
</form>
</body></html>
