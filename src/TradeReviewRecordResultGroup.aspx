<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbReviewResults" runat="server">
  <w:Button ID="nbSave" runat="server" Text="Save" Method="OnRecordResultSave" />
  <w:Button ID="nbClose" runat="server" Text="Close" Method="CloseGroupView" />
</w:NavigationBar>
<w:EditBox ID="ebRevResult" runat="server" Label="Result" Bind="Review.ReviewResult.Code" Popup="OnResultCodePopup" />
<w:EditBox ID="ebResultBy" runat="server" Label="Result By" Bind="Review.ResultBy.EmployeeID" />
<w:EditBox ID="ebResultDateTime" runat="server" Label="Resulted" Bind="Review.ResultDateTime" />
<w:EditBox ID="ebCompletedDateTime" runat="server" Label="Completed" Bind="Review.CompletedDateTime" />
<w:EditBox ID="ebActualTime" runat="server" Label="Actual Time" Bind="Review.ActualTime" />
<w:EditBox ID="ebComments" runat="server" Label="Comments" Bind="Review.Comments" />
<w:Grid ID="gReviews" runat="server" Bind="Reviews" KeyColumn="gcReviewKey">
  <w:GridColumn ID="gcReviewKey" runat="server" Header="Review #" Bind="Review.ReviewKey" />
  <w:GridColumn ID="gcLicenseNumber" runat="server" Header="License #" Bind="Review.TradeLicense.LicenseNumber" />
  <w:GridColumn ID="gcReviewType" runat="server" Header="Review Type" Bind="Review.ReviewType.Code" />
  <w:GridColumn ID="gcDueDate" runat="server" Header="Due Date" Bind="Review.DueDate" />
</w:Grid>
<w:UserControlContainer ID="uccSwap" runat="server" />
</form>
</body></html>
