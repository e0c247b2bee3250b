<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:EditBox ID="ebResult" runat="server" Label="Result" Bind="Review.ReviewResult.Code" ReadOnly="true" />
<w:EditBox ID="ebResultBy" runat="server" Label="Result By" Bind="Review.ResultBy.EmployeeID" ReadOnly="true" />
<w:EditBox ID="ebResultDateTime" runat="server" Label="Resulted" Bind="Review.ResultDateTime" ReadOnly="true" />
<w:EditBox ID="ebCompletedDateTime" runat="server" Label="Completed" Bind="Review.CompletedDateTime" ReadOnly="true" />
<w:EditBox ID="ebActualTime" runat="server" Label="Actual Time" Bind="Review.ActualTime" ReadOnly="true" />
