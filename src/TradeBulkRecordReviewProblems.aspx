<%@ Page Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeBulkRecordReviewProblems" %>
<html><body>
<form id="form1" runat="server">
Record review problems
</form>
</body></html>
