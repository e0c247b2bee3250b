<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:Grid ID="historyGrid" runat="server" Bind="Review.TradeLicense.Reviews" KeyColumn="ReviewKey" MultiSelect="true">
  <w:GridColumn ID="ReviewKey" runat="server" Header="Review #" Bind="Review.ReviewKey" />
  <w:GridColumn ID="gcHistType" runat="server" Header="Review Type" Bind="Review.ReviewType.Code" />
  <w:GridColumn ID="gcHistNumber" runat="server" Header="#" Bind="Review.ReviewTypeNumber" />
  <w:GridColumn ID="gcHistDue" runat="server" Header="Due Date" Bind="Review.DueDate" />
  <w:GridColumn ID="gcHistResult" runat="server" Header="Result" Bind="Review.ReviewResult.Code" />
</w:Grid>
<w:TextButton ID="recordResultsLink" runat="server" Text="Record Results" Method="OnRecordResult" />
