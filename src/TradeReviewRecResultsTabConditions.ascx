<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:TextTemplate ID="ttConditions" runat="server" Text="No conditions apply to this review." />
