<%@ Control Language="C#" Inherits="Welririx.CDR.TradeLicense.TradeReviewDetailBlankPage" %>

