<%@ Page Language="C#" Inherits="Welririx.CDR.TradeLicense.CreateTradeReview" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbCreateTradeReview" runat="server">
  <w:Button ID="btnSave" runat="server" Text="Save" Method="SaveTradeReview" />
  <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="CloseView" />
</w:NavigationBar>
<w:GroupBox ID="GroupBox1" runat="server" Text="Review">
  <w:EditBox ID="ebLicenseNumber" runat="server" Label="License #" Bind="Review.TradeLicense.LicenseNumber" Popup="TradeLicensesPopup" />
  <w:EditBox ID="ebReviewType" runat="server" Label="Review Type" Bind="Review.ReviewType.Code" Popup="TradeReviewTypePopup" />
  <w:EditBox ID="ebReviewDescription" runat="server" Label="Description" Bind="Review.ReviewType.Description" />
  <w:EditBox ID="ebDepartment" runat="server" Label="Department" Bind="Review.Department" />
  <w:EditBox ID="ebAssignedTo" runat="server" Label="Assigned To" Bind="Review.AssignedTo.EmployeeID" />
  <w:EditBox ID="ebDueDate" runat="server" Label="Due Date" Bind="Review.DueDate" />
  <w:EditBox ID="ebIssuedDate" runat="server" Label="Issued" Bind="Review.IssuedDateTime" ReadOnly="true" />
</w:GroupBox>
<w:GroupBox ID="Groupbox2" runat="server" Text="Result">
  <w:EditBox ID="ebReviewResult" runat="server" Label="Result" Bind="Review.ReviewResult.Code" Popup="OnResultCodePopup" />
  <w:EditBox ID="ebReviewActualTime" runat="server" Label="Actual Time" Bind="Review.ActualTime" />
</w:GroupBox>
<w:AttachmentsCtl ID="AttachmentsCtl1" runat="server" />
<w:HTMLComments ID="hcComments" runat="server" Bind="Review.Comments" />
</form>
</body></html>
