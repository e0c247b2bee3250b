<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:Grid ID="gProblems" runat="server" Bind="Review.ReviewProblems" KeyColumn="gcProblemKey">
  <w:GridColumn ID="gcProblemKey" runat="server" Header="Problem #" Bind="ReviewProblem.ReviewProblemKey" />
  <w:GridColumn ID="gcDescription" runat="server" Header="Problem" Bind="ReviewProblem.Description" />
  <w:GridColumn ID="gcResolution" runat="server" Header="Resolution" Bind="ReviewProblem.Resolution.Code" />
  <w:GridColumn ID="gcResolutionDate" runat="server" Header="Resolved On" Bind="ReviewProblem.ResolutionDate" />
</w:Grid>
