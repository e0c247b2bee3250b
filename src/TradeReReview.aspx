<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbReReview" runat="server">
  <w:Button ID="btnOk" runat="server" Text="OK" Method="OnReReviewOkay" />
  <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
</w:NavigationBar>
<w:EditBox ID="ebDueDate" runat="server" Label="Due Date" Bind="ReReview.DueDate" />
<w:EditBox ID="ebAssignedTo" runat="server" Label="Assigned To" Bind="ReReview.AssignedTo.EmployeeID" />
<w:EditBox ID="ebComments" runat="server" Label="Comments" Bind="ReReview.Comments" />
</form>
</body></html>
