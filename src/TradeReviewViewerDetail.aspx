<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbDetail" runat="server">
  <w:Button ID="btSaveOnNavBar" runat="server" Text="Save" Method="OnSave" Arguments="Save" />
  <w:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickSaveAndClose" />
</w:NavigationBar>
<w:TabPane ID="tpViewerDetail" runat="server">
<w:TabPage ID="tbDetail" runat="server" Text="Detail" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerDetailApplet" Method="Rule_swpDetails" Src="TradeReviewViewerDetailsTab.ascx" />
<w:TabPage ID="tbComment" runat="server" Text="Comments" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerDetailApplet" Method="Rule_swpComments" Src="TradeReviewViewerDetailCommentsTab.ascx" />
</w:TabPane>
<w:UserControlContainer ID="UserControlUcc" runat="server" Src="TradeReviewDetailBlankPage.ascx" />
</form>
</body></html>
