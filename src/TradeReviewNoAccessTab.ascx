<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:TextTemplate ID="ttNoAccess" runat="server" Text="You have no right to view the details of this review." />
