using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR
{
    /// <summary>
    /// Product families of the CDR.
    /// </summary>
    public enum CDRProductFamily
    {
        TradeLicense = 1
    }

    /// <summary>
    /// Filter-code groups; the three review-result spellings are one group.
    /// </summary>
    public enum CDRFilterCodeGroupType
    {
        TradeReviewResult = 1,
        Result = 1,
        LICENSEREVIEW_RESULT = 1
    }

    /// <summary>
    /// Controls a constraint applies to (values as the viewer's comments give them).
    /// </summary>
    public enum CDRConstraintControlEnum
    {
        TradeRevLicenseCategory = 10,
        TradeRevCategory = 31
    }

    /// <summary>
    /// Settings of a constraint.
    /// </summary>
    public enum CDRConstraintsEnum
    {
        Required = 0,
        NotRequired = 1
    }

    /// <summary>
    /// Helpers of the CDR.
    /// </summary>
    public static class CDRUtils
    {
        /// <summary>
        /// True when code, as given, is a known review result and the parent (a review type) has no filter codes of
        /// the group, or has this one.
        /// </summary>
        public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType group, int parentKey, string code, IAccessUser user)
        {
            TradeLicense.IReviewResult result = (TradeLicense.IReviewResult)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewResult", null, user);
            result.Code = code == null ? "" : code;
            Result r = result.LoadByKey();
            if (r.HasFailed || r.IsNoDataFound)
                return false;

            TradeLicense.FilterCodeCollection codes = new TradeLicense.FilterCodeCollection();
            codes.User = user;
            DBOperativeCollection ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterCode.GroupType", ComparisonOperator.Equal, group));
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "FilterCode.ParentKey", ComparisonOperator.Equal, parentKey));
            codes.Load(ops);
            if (codes.Count == 0)
                return true;
            foreach (TradeLicense.FilterCode filterCode in codes)
            {
                if (filterCode.ReviewResult.Code == result.Code)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A product family's setup.
    /// </summary>
    public interface ITemplateSetup : IComponent { }

    /// <summary>
    /// Setup of a product family (key: the CDRProductFamily value).
    /// </summary>
    public class TemplateSetup : BusinessComponent, ITemplateSetup
    {
        [ComponentKey] public int ProductFamily { get; set; }
        public string Description { get; set; }
    }
}

namespace Welririx.CDR.CDR { }
