using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Lets the project's files name NullDefault without importing Welririx.Core.Business.
    /// </summary>
    public class NullDefault : Welririx.Core.Business.NullDefault { }

    /// <summary>
    /// A license type.
    /// </summary>
    public class LicenseType : BusinessComponent, ILicenseType
    {
        private string name;
        [ComponentKey] public int LicenseTypeKey { get; set; }

        string ILicenseType.LicenseType
        {
            get { return name; }
            set { name = value; }
        }
    }

    /// <summary>
    /// A status of a trade license.
    /// </summary>
    public class TradeStatus : BusinessComponent, ITradeStatus
    {
        [ComponentKey] public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// A state of a license's process; NextStateKey names the state it moves to (0: none).
    /// </summary>
    public class ProcessState : BusinessComponent, IProcessState
    {
        [ComponentKey] public int ProcessStateKey { get; set; }
        public string Description { get; set; }
        public int NextStateKey { get; set; }
    }

    /// <summary>
    /// A problem resolution code.
    /// </summary>
    public class ResolutionCode : BusinessComponent, IResolutionCode
    {
        [ComponentKey] public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// An access item id (its path is in Access.xml).
    /// </summary>
    public class AccessItem : BusinessComponent, IAccessItem
    {
        [ComponentKey] public int AccessId { get; set; }
    }

    /// <summary>
    /// A type of license detail, of a license type.
    /// </summary>
    public class LicenseDetailType : BusinessComponent, ILicenseDetailType
    {
        [ComponentKey] public int LicenseDetailTypeKey { get; set; }
        public string Description { get; set; }
        public ILicenseType LicenseType { get; set; }
        public int AccessId { get; set; }

        /// <summary>
        /// The access item of AccessId.
        /// </summary>
        public IAccessItem AccessItem
        {
            get
            {
                AccessItem item = new AccessItem();
                item.AccessId = AccessId;
                return item;
            }
        }
    }

    /// <summary>
    /// A type of review detail, of a review type.
    /// </summary>
    public class ReviewDetailType : BusinessComponent, IReviewDetailType
    {
        [ComponentKey] public int ReviewDetailTypeKey { get; set; }
        public string Description { get; set; }
        public IReviewType ReviewType { get; set; }

        /// <summary>
        /// Moniker of the page extension of this type; blank for none.
        /// </summary>
        public string ClassName { get; set; }
        public int AccessId { get; set; }

        /// <summary>
        /// The access item of AccessId.
        /// </summary>
        public IAccessItem AccessItem
        {
            get
            {
                AccessItem item = new AccessItem();
                item.AccessId = AccessId;
                return item;
            }
        }
    }

    /// <summary>
    /// A result code allowed for a parent (a review type) within a filter-code group.
    /// </summary>
    public class FilterCode : BusinessComponent
    {
        [ComponentKey] public int FilterCodeKey { get; set; }
        public CDRFilterCodeGroupType GroupType { get; set; }
        public int ParentKey { get; set; }
        public IReviewResult ReviewResult { get; set; }
    }

    /// <summary>
    /// A constraint on a control, by process state (the milestone).
    /// </summary>
    public class Constraint : BusinessComponent, IConstraint
    {
        [ComponentKey] public int ConstraintKey { get; set; }
        public CDRConstraintControlEnum ConstraintControlType { get; set; }
        public IProcessState Milestone { get; set; }
        public CDRConstraintsEnum Setting { get; set; }
    }

    /// <summary>
    /// A file attached to a review.
    /// </summary>
    public class ReviewAttachment : BusinessComponent
    {
        [ComponentKey] public int ReviewAttachmentKey { get; set; }
        public IReview Review { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// An entry of a review's log.
    /// </summary>
    public class ReviewLog : BusinessComponent
    {
        [ComponentKey] public int ReviewLogKey { get; set; }
        public IReview Review { get; set; }
        public System.DateTime LogDateTime { get; set; }
        public string EmployeeID { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// An entry of a review detail's change log: one changed field.
    /// </summary>
    public class ReviewDetailLog : BusinessComponent
    {
        [ComponentKey] public int ReviewDetailLogKey { get; set; }
        public int ReviewDetailKey { get; set; }
        public System.DateTime LogDateTime { get; set; }
        public string EmployeeID { get; set; }
        public string FieldName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }
}
