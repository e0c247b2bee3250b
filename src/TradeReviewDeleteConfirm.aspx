<%@ Page Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewDeleteConfirm" %>
<html><body>
<form id="form1" runat="server">
<w:GroupBox ID="GroupBox1" runat="server" Text="Delete the selected records?" />
<w:NavigationBar ID="NavigationBar1" runat="server">
  <w:TextButton ID="tbTradeDeleteConfirm" runat="server" Text="Delete" />
</w:NavigationBar>
</form>
</body></html>
