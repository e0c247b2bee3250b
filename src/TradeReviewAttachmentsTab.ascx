<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:AttachmentsCtl ID="AttachmentsCtl1" runat="server" Bind="Review.ReviewAttachments" />
