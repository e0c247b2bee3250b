<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnOk" runat="server" Text="OK" Method="OnSelect" />
  <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="CloseView" />
</w:NavigationBar>
<w:Grid ID="gList" runat="server" Bind="List" KeyColumn="gcCode">
  <w:GridColumn ID="gcCode" runat="server" Header="Result" Bind="ReviewResult.Code" />
  <w:GridColumn ID="gcDescription" runat="server" Header="Description" Bind="ReviewResult.Description" />
</w:Grid>
</form>
</body></html>
