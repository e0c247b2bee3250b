<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:EditBox ID="ebBusinessName" runat="server" Label="Business" Bind="Review.TradeLicense.BusinessName" ReadOnly="true" />
<w:EditBox ID="ebCategoryType" runat="server" Label="License Type" Bind="Review.TradeLicense.LicenseType.LicenseType" ReadOnly="true" />
<w:EditBox ID="ebPriority" runat="server" Label="Category" />
<w:EditBox ID="ebStatus" runat="server" Label="Status" Bind="Review.TradeLicense.TradeStatus.Code" ReadOnly="true" />
