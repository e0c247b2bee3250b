<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:Grid ID="gReviewProblems" runat="server" Bind="ReviewProblems" KeyColumn="gcProblemKey" MultiSelect="true">
  <w:GridColumn ID="gcProblemKey" runat="server" Header="Problem #" Bind="ReviewProblemKey" />
  <w:GridColumn ID="gcProblemReview" runat="server" Header="Review #" Bind="ReviewProblem.Review.ReviewKey" />
  <w:GridColumn ID="gcProblemDescription" runat="server" Header="Problem" Bind="ReviewProblem.Description" />
</w:Grid>
<w:Button ID="nbResolve" runat="server" Text="Resolve Problems" Method="OnClickResolveProblems" />
