<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body>
<form id="form1" runat="server">
<w:Button ID="btnClose" runat="server" Text="Close" Method="CloseView" />
<w:EditBox ID="ebLicenseNumber" runat="server" Label="License #" Bind="TradeLicense.LicenseNumber" ReadOnly="true" />
<w:EditBox ID="ebBusinessName" runat="server" Label="Business" Bind="TradeLicense.BusinessName" ReadOnly="true" />
<w:EditBox ID="ebLicenseType" runat="server" Label="License Type" Bind="TradeLicense.LicenseType.LicenseType" ReadOnly="true" />
<w:EditBox ID="ebStatus" runat="server" Label="Status" Bind="TradeLicense.TradeStatus.Code" ReadOnly="true" />
<w:EditBox ID="ebProcessState" runat="server" Label="Process State" Bind="TradeLicense.ProcessState.Description" ReadOnly="true" />
<w:Grid ID="gDetails" runat="server" Bind="TradeLicense.Details" KeyColumn="gcDetailKey">
  <w:GridColumn ID="gcDetailKey" runat="server" Header="" Bind="LicenseDetail.LicenseDetailKey" HideAlways="true" />
  <w:GridColumn ID="gcDetailType" runat="server" Header="Detail" Bind="LicenseDetail.LicenseDetailType.Description" />
  <w:GridColumn ID="gcDetailValue" runat="server" Header="Value" Bind="LicenseDetail.Value" />
</w:Grid>
<w:Grid ID="gReviews" runat="server" Bind="TradeLicense.Reviews" KeyColumn="gcReviewKey">
  <w:GridColumn ID="gcReviewKey" runat="server" Header="Review #" Bind="Review.ReviewKey" Zoom="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" ZoomColumn="gcReviewKey" />
  <w:GridColumn ID="gcReviewType" runat="server" Header="Review Type" Bind="Review.ReviewType.Code" />
  <w:GridColumn ID="gcDueDate" runat="server" Header="Due Date" Bind="Review.DueDate" />
  <w:GridColumn ID="gcResult" runat="server" Header="Result" Bind="Review.ReviewResult.Code" />
</w:Grid>
</form>
</body></html>
