<%@ Control Language="C#" Inherits="Welririx.CDR.TradeLicense.SearchTradeReviews" %>
<w:NavigationBar ID="nbSearchTradeReview" runat="server">
  <w:Button ID="button1" runat="server" Text="Search" Method="PerformSearch" />
</w:NavigationBar>
<w:GroupBox ID="gbSearchCriteria" runat="server" Text="Search Criteria">
  <w:EditBox ID="ebApNumber" runat="server" Label="License #" Bind="Review.TradeLicense.LicenseNumber" />
  <w:EditBox ID="ebApplType" runat="server" Label="License Type" Bind="Review.TradeLicense.LicenseType.LicenseType" />
  <w:EditBox ID="ebPriority" runat="server" Label="Category" />
  <w:EditBox ID="ebReviewType" runat="server" Label="Review Type" Bind="Review.ReviewType.Code" />
  <w:SearchRange ID="srReviewNo" runat="server" Label="Review #" Bind="Review.ReviewKey" />
  <w:EditBox ID="ebDepartment" runat="server" Label="Department" Bind="Review.Department" />
  <w:EditBox ID="ebAssignedTo" runat="server" Label="Assigned To" Bind="Review.AssignedTo.EmployeeID" />
  <w:CheckBox ID="cbUnassignedOnly" runat="server" Label="Unassigned Only" Bind="Review.IsAssigned" CheckedValue="false" />
  <w:EditBox ID="ebResult" runat="server" Label="Result" Bind="Review.ReviewResult.Code" />
  <w:CheckBox ID="cbNoResultRecorded" runat="server" Label="No Result Recorded" Bind="Review.ReviewResult.Code" CheckedValue=" " />
  <w:EditBox ID="ebCompBy" runat="server" Label="Result By" Bind="Review.ResultBy.EmployeeID" />
  <w:SearchRange ID="srIssuedDate" runat="server" Label="Issued" Bind="Review.IssuedDateTime" />
  <w:SearchRange ID="srStartedDate" runat="server" Label="Started" Bind="Review.StartDateTime" />
  <w:SearchRange ID="srCompletedDate" runat="server" Label="Completed" Bind="Review.CompletedDateTime" />
  <w:SearchRange ID="srDueDate" runat="server" Label="Due Date" Bind="Review.DueDate" />
</w:GroupBox>
<w:Grid ID="gTradeReviews" runat="server" KeyColumn="gcReviewApplKey">
  <w:GridColumn ID="gcReviewApplKey" runat="server" Header="Review #" Bind="Review.ReviewKey" Zoom="Welririx.CDR.TradeLicense.TradeReviewViewerApplet" ZoomColumn="gcReviewApplKey" />
  <w:GridColumn ID="gridColumn1" runat="server" Header="License #" Bind="Review.TradeLicense.LicenseNumber" />
  <w:GridColumn ID="gridColumn2" runat="server" Header="License Type" Bind="Review.TradeLicense.LicenseType.LicenseType" />
  <w:GridColumn ID="gridColumn3" runat="server" Header="Review Type" Bind="Review.ReviewType.Code" />
  <w:GridColumn ID="gridColumn4" runat="server" Header="#" Bind="Review.ReviewTypeNumber" />
  <w:GridColumn ID="gridColumn5" runat="server" Header="Assigned To" Bind="Review.AssignedTo.EmployeeID" />
  <w:GridColumn ID="gcDueDate" runat="server" Header="Due Date" Bind="Review.DueDate" />
  <w:GridColumn ID="gridColumn6" runat="server" Header="Result" Bind="Review.ReviewResult.Code" />
  <w:GridColumn ID="gridColumn10" runat="server" Header="Department" Bind="Review.Department" />
</w:Grid>
