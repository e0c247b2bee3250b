<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:EditBox ID="ebResultBy" runat="server" Label="Result By" Bind="Review.ResultBy.EmployeeID" />
<w:EditBox ID="ebStartDateTime" runat="server" Label="Started" Bind="Review.StartDateTime" />
<w:EditBox ID="ebResultDateTime" runat="server" Label="Resulted" Bind="Review.ResultDateTime" />
<w:EditBox ID="ebCompletedDateTime" runat="server" Label="Completed" Bind="Review.CompletedDateTime" />
<w:EditBox ID="ebActualTime" runat="server" Label="Actual Time" Bind="Review.ActualTime" />
