<%@ Control Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewViewerDetailsTab" %>
<w:EditBox ID="ebDetailType" runat="server" Label="Detail" Bind="ReviewDetail.ReviewDetailType.Description" ReadOnly="true" />
<w:EditBox ID="ebDetailValue" runat="server" Label="Value" Bind="ReviewDetail.Value" />
