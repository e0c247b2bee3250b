<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:Grid ID="gLog" runat="server" Bind="Review.Log" KeyColumn="gcLogKey">
  <w:GridColumn ID="gcLogKey" runat="server" Header="" Bind="ReviewLog.ReviewLogKey" HideAlways="true" />
  <w:GridColumn ID="gcLogDate" runat="server" Header="Date" Bind="ReviewLog.LogDateTime" />
  <w:GridColumn ID="gcLogEmployee" runat="server" Header="Employee" Bind="ReviewLog.EmployeeID" />
  <w:GridColumn ID="gcLogText" runat="server" Header="Entry" Bind="ReviewLog.Description" />
</w:Grid>
