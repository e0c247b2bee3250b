<%@ Page Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewViewer" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbTradeReviewViewer" runat="server">
  <w:Button ID="btPrevious" runat="server" Text="Previous" Method="InfoPrevious" />
  <w:Button ID="btNext" runat="server" Text="Next" Method="InfoNext" />
  <w:Button ID="btEdit" runat="server" Text="Edit" Method="InfoEdit" />
  <w:Button ID="btUpdate" runat="server" Text="Update" Method="UpdateRule" />
  <w:Button ID="btLicense" runat="server" Text="License" Method="OnLicenseViewer" />
  <w:Button ID="btReports" runat="server" Text="Reports" />
  <w:Button ID="btAction" runat="server" Text="Actions"><w:MenuCommand ID="mcTradeRecordResults" runat="server" Text="Record Results" Method="OnPlanRecordResults" /></w:Button>
  <w:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
</w:NavigationBar>
<w:EditBox ID="ebReviewKey" runat="server" Label="Review #" Bind="Review.ReviewKey" ReadOnly="true" />
<w:EditBox ID="ebLicenseNumber" runat="server" Label="License #" Bind="Review.TradeLicense.LicenseNumber" ReadOnly="true" />
<w:EditBox ID="ebReviewType" runat="server" Label="Review Type" Bind="Review.ReviewType.Code" ReadOnly="true" />
<w:TabPane ID="tpReviewApplInfo" runat="server">
<w:TabPage ID="tabPage1" runat="server" Text="Review" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swpReview" />
<w:TabPage ID="tabPage2" runat="server" Text="License Information" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swpInfo" />
<w:TabPage ID="tabPage4" runat="server" Text="Results" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swpResults" />
<w:TabPage ID="tabPage5" runat="server" Text="Problems" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swpProblems" />
<w:TabPage ID="tpgReviewDetailsPage" runat="server" Text="Review Details" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swpReviewDetails" />
<w:TabPage ID="tpgApplViewer8" runat="server" Text="License Details" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swpLicenseDetails" />
<w:TabPage ID="tabPage6" runat="server" Text="Attachments" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swpAttachments" />
<w:TabPage ID="tabPage7" runat="server" Text="Log" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swpLog" />
<w:TabPage ID="tabHistory" runat="server" Text="History" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swHistory" />
<w:TabPage ID="tabPageHidden" runat="server" Text="No Access" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" Method="Rule_swpPermission" />
</w:TabPane>
</form>
</body></html>
