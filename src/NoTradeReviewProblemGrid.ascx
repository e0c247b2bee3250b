<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:TextTemplate ID="ttNoProblems" runat="server" Text="The reviews have no open problems." />
