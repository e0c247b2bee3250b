<%@ Control Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewViewerDetailCommentsTab" %>
<w:HTMLComments ID="hcComments" runat="server" Bind="ReviewDetail.Comments" />
