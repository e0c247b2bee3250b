<%@ Page Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeResolveReviewProblems" %>
<html><body>
<form id="form1" runat="server">
<w:Button ID="btnSave" runat="server" Text="Save" Method="OnClickSave" />
<w:Button ID="btnCancel" runat="server" Text="Cancel" Method="CloseView" />
<w:GroupArea ID="gbViolatedCode" runat="server" Text="Resolution">
  <w:EditBox ID="ebResolveCode" runat="server" Label="Resolution" Bind="ReviewProblem.Resolution.Code" />
  <w:EditBox ID="ebResolutionDateTime" runat="server" Label="Resolved On" Bind="ReviewProblem.ResolutionDate" />
  <w:EditBox ID="ebResolvedBy" runat="server" Label="Resolved By" Bind="ReviewProblem.ResolvedBy.EmployeeID" />
  <w:EditBox ID="ebResolvedVersion" runat="server" Label="Version" Bind="ReviewProblem.ResolutionVersion" />
</w:GroupArea>
<w:GroupBox ID="gbHtmlComments" runat="server" Text="Comments">
  <w:HTMLComments ID="htmlReviewProblemsComments" runat="server" Bind="ReviewProblem.Comments" />
</w:GroupBox>
</form>
</body></html>
