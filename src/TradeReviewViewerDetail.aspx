<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="uc" TagName="Blank" Src="TradeReviewDetailBlankPage.ascx" %>
<html><body>
<form id="form1" runat="server">
<w:NavigationBar ID="nbDetail" runat="server">
  <w:Button ID="btSaveOnNavBar" runat="server" Text="Save" Method="OnSave" Arguments="Save" />
  <w:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" Method="OnClickSaveAndClose" />
  <w:Button ID="btPrevious" runat="server" Text="Previous" Method="InfoPrevious" />
  <w:Button ID="btNext" runat="server" Text="Next" Method="InfoNext" />
  <w:Button ID="btClose" runat="server" Text="Close" Method="CloseView" />
</w:NavigationBar>
<w:TabPane ID="tpViewerDetail" runat="server">
<w:TabPage ID="tbDetail" runat="server" Text="Detail" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerDetailApplet" Method="Rule_swpDetails" />
<w:TabPage ID="tbComment" runat="server" Text="Comments" Moniker="Welririx.CDR.TradeLicense.TradeReviewViewerDetailApplet" Method="OnSelectComments" />
</w:TabPane>
<w:UserControlContainer ID="UserControlUcc" runat="server"><uc:Blank ID="ucBlank" runat="server" /></w:UserControlContainer>
</form>
</body></html>
