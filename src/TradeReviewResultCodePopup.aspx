<%@ Page Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewResultCodePopup" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="NBTradeReviewResultCodePopup" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="OnSearch" />
  <w:Button ID="btnOk" runat="server" Text="OK" Method="OnSelect" />
  <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="CloseView" />
</w:NavigationBar>
<w:EditBox ID="ebResultCode" runat="server" Label="Result" Bind="ReviewResult.Code" />
<w:EditBox ID="ebCodeDesc" runat="server" Label="Description" Bind="ReviewResult.Description" />
<w:CheckBox ID="ckEffectiveOnly" runat="server" Label="Allowed for every review only" Checked="true" />
<w:Grid ID="gReviewResult" runat="server" Bind="List" KeyColumn="gcCode">
  <w:GridColumn ID="gcCode" runat="server" Header="Result" Bind="ReviewResult.Code" />
  <w:GridColumn ID="gcDescription" runat="server" Header="Description" Bind="ReviewResult.Description" />
</w:Grid>
</form>
</body></html>
