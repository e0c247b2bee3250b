<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:Grid ID="gridReviewDetails" runat="server" Bind="Review.ReviewDetails" KeyColumn="gcReviewDetailKey" AllowDelete="true" AddMethod="OnAddReviewDetail">
  <w:GridColumn ID="gcReviewDetailKey" runat="server" Header="Detail #" Bind="ReviewDetail.ReviewDetailKey" Zoom="Welririx.CDR.TradeLicense.TradeReviewViewerDetailApplet" ZoomColumn="gcReviewDetailKey" />
  <w:GridColumn ID="gcReviewDetailType" runat="server" Header="Detail" Bind="ReviewDetail.ReviewDetailType.Description" />
  <w:GridColumn ID="gcReviewDetailValue" runat="server" Header="Value" Bind="ReviewDetail.Value" />
  <w:GridColumn ID="gcReviewDetailLog" runat="server" Header="Log" Bind="ReviewDetail.ReviewDetailKey" Zoom="Welririx.CDR.TradeLicense.TradeReviewViewerDetailLogApplet" ZoomColumn="gcReviewDetailKey" />
</w:Grid>
