<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:HTMLComments ID="hcReviewComments" runat="server" Bind="Review.Comments" />
