<%@ Page Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewRecordResult" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbTradeReviewRecordResult" runat="server">
  <w:Button ID="btnAssignReview" runat="server" Text="Save" Method="OnRecordResultSave" Arguments="Save" />
  <w:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickRecordCodeViolationSaveAndClose" />
  <w:Button ID="btnLicense" runat="server" Text="License" Method="OnLicenseViewer" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnClose" />
</w:NavigationBar>
<w:EditBox ID="ebLicenseNumber" runat="server" Label="License #" Bind="Review.TradeLicense.LicenseNumber" ReadOnly="true" />
<w:EditBox ID="ebReviewType" runat="server" Label="Review Type" Bind="Review.ReviewType.Code" ReadOnly="true" />
<w:EditBox ID="ebDueDate" runat="server" Label="Due Date" Bind="Review.DueDate" ReadOnly="true" />
<w:EditBox ID="ebReviewResult" runat="server" Label="Result" Bind="Review.ReviewResult.Code" Popup="OnResultCodePopup" />
<w:TabPane ID="tpResultInfo" runat="server">
<w:TabPage ID="tpgResults" runat="server" Text="Results" Moniker="Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet" Method="Rule_swpResults" />
<w:TabPage ID="tpgProblems" runat="server" Text="Problems" Moniker="Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet" Method="Rule_swpProblems" />
<w:TabPage ID="tpgComments" runat="server" Text="Comments" Moniker="Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet" Method="Rule_swpComments" />
<w:TabPage ID="tpgReviewDetailsPage" runat="server" Text="Review Details" Moniker="Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet" Method="Rule_swpReviewDetails" />
<w:TabPage ID="tpgApplViewer8" runat="server" Text="License Details" Moniker="Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet" Method="Rule_swpLicenseDetails" />
<w:TabPage ID="tpgAttachments" runat="server" Text="Attachments" Moniker="Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet" Method="Rule_swpAttachments" />
<w:TabPage ID="tpgConditions" runat="server" Text="Conditions" Moniker="Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet" Method="Rule_swpConditions" />
<w:TabPage ID="tpgLog" runat="server" Text="Log" Moniker="Welririx.CDR.TradeLicense.TradeReviewRecordResultApplet" Method="Rule_swpLog" />
</w:TabPane>
</form>
</body></html>
