<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:EditBox ID="ebReviewDescription" runat="server" Label="Description" Bind="Review.ReviewType.Description" ReadOnly="true" />
<w:EditBox ID="ebTypeNumber" runat="server" Label="#" Bind="Review.ReviewTypeNumber" ReadOnly="true" />
<w:EditBox ID="ebAssignedTo" runat="server" Label="Assigned To" Bind="Review.AssignedTo.EmployeeID" Enabled="false" />
<w:EditBox ID="ebDueDate" runat="server" Label="Due Date" Bind="Review.DueDate" Enabled="false" />
<w:EditBox ID="ebDepartment" runat="server" Label="Department" Bind="Review.Department" Enabled="false" />
<w:EditBox ID="ebIssuedDate" runat="server" Label="Issued" Bind="Review.IssuedDateTime" ReadOnly="true" />
<w:EditBox ID="ebComments" runat="server" Label="Comments" Bind="Review.Comments" Enabled="false" />
