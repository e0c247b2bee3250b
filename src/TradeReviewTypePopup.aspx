<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnOk" runat="server" Text="OK" Method="OnSelect" />
  <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="CloseView" />
</w:NavigationBar>
<w:Grid ID="gList" runat="server" Bind="List" KeyColumn="gcReviewTypeKey">
  <w:GridColumn ID="gcCode" runat="server" Header="Review Type" Bind="ReviewType.Code" />
  <w:GridColumn ID="gcDescription" runat="server" Header="Description" Bind="ReviewType.Description" />
  <w:GridColumn ID="gcReviewTypeKey" runat="server" Header="" Bind="ReviewType.ReviewTypeKey" HideAlways="true" />
</w:Grid>
</form>
</body></html>
