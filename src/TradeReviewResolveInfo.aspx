<%@ Page Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewResolveInfo" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="NBTradeResolveInfo" runat="server">
  <w:Button ID="btnOk" runat="server" Text="OK" Method="OnResolveOkay" />
  <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
</w:NavigationBar>
<w:TextTemplate ID="ttResolveInfo" runat="server" Text="The open problems of the review are resolved with this resolution." />
<w:EditBox ID="EBResolution" runat="server" Label="Resolution" Bind="ReviewProblem.Resolution.Code" />
<w:EditBox ID="EBResolveDateTime" runat="server" Label="Resolved On" Bind="ReviewProblem.ResolutionDate" />
</form>
</body></html>
