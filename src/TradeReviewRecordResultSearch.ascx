<%@ Control Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewRecordResultSearch" %>
<w:NavigationBar ID="NavigationBar1" runat="server">
  <w:Button ID="button1" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="button2" runat="server" Text="Record Results" Method="OnRecordResult" />
  <w:Button ID="button5" runat="server" Text="Close" Method="CloseView" />
</w:NavigationBar>
<w:GroupBox ID="gbSearchCriteria" runat="server" Text="Search Criteria">
  <w:EditBox ID="ebReviewer" runat="server" Label="Reviewer" Bind="Review.AssignedTo.EmployeeID" />
  <w:EditBox ID="ebLicenseNumber" runat="server" Label="License #" Bind="Review.TradeLicense.LicenseNumber" Popup="TradeLicensesPopup" />
</w:GroupBox>
<w:Grid ID="gTradeReviews" runat="server" KeyColumn="gcReviewKey" MultiSelect="true">
  <w:GridColumn ID="gcReviewKey" runat="server" Header="Review #" Bind="Review.ReviewKey" Zoom="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" ZoomColumn="gcReviewKey" />
  <w:GridColumn ID="gcReviewType" runat="server" Header="Review Type" Bind="Review.ReviewType.Code" />
  <w:GridColumn ID="gcReviewTypeNo" runat="server" Header="#" Bind="Review.ReviewTypeNumber" />
  <w:GridColumn ID="gcLicenseNumber" runat="server" Header="License #" Bind="Review.TradeLicense.LicenseNumber" />
  <w:GridColumn ID="gcReviewDueDate" runat="server" Header="Due Date" Bind="Review.DueDate" />
</w:Grid>
