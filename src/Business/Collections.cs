using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// A collection its owner loads on first use and again when the owner's key changed.
    /// </summary>
    internal interface IChildCollection
    {
        object LoadedFor { get; }
        BusinessComponent Owner { get; set; }
        string OwnerProperty { get; set; }
        Result Load();
    }

    /// <summary>
    /// A collection that remembers the owner key it was loaded for.
    /// </summary>
    public class TradeCollection<T> : ComponentCollection<T>, IChildCollection where T : BusinessComponent
    {
        private object loadedFor;

        object IChildCollection.LoadedFor
        {
            get { return loadedFor; }
        }

        /// <summary>
        /// Loads the owner's items and remembers the owner's key.
        /// </summary>
        public override Result Load()
        {
            loadedFor = Owner == null ? null : Owner.PrimaryKey;
            return base.Load();
        }
    }

    /// <summary>
    /// Gets the child collections of the components.
    /// </summary>
    internal static class ChildCollections
    {
        /// <summary>
        /// The owner's collection c, created and loaded on first use and again when the owner's key changed.
        /// </summary>
        public static TC Child<TC>(this BusinessComponent owner, ref TC c, string ownerProperty) where TC : class, IChildCollection, new()
        {
            if (c == null || !Equals(c.LoadedFor, owner.PrimaryKey))
            {
                c = new TC();
                c.Owner = owner;
                c.OwnerProperty = ownerProperty;
                c.Load();
            }
            return c;
        }
    }

    /// <summary>
    /// The reviews of a license.
    /// </summary>
    public class ReviewCollection : TradeCollection<Review>, IReviewCollection
    {
        Result IReviewCollection.Add(IReview review)
        {
            return Add((Review)review);
        }
    }

    /// <summary>
    /// The problems of a review.
    /// </summary>
    public class ReviewProblemCollection : TradeCollection<ReviewProblem>, IReviewProblemCollection
    {
        Result IReviewProblemCollection.Add(IReviewProblem problem)
        {
            return Add((ReviewProblem)problem);
        }

        /// <summary>
        /// Stores every problem of the collection in one transaction.
        /// </summary>
        public Result ManageBulkUpdateReviewProblems()
        {
            if (Count == 0)
                return Result.Success;
            ReviewProblem first = this[0];
            Result r = first.BeginTransaction();
            foreach (ReviewProblem p in this)
                r += p.Update();
            if (r.IsSuccess)
                r += first.CommitTransaction();
            else
                first.RollBackTransaction();
            return r;
        }
    }

    /// <summary>
    /// Review types.
    /// </summary>
    public class ReviewTypeCollection : TradeCollection<ReviewType>, IReviewTypeCollection { }

    /// <summary>
    /// The change log of one review detail (set ReviewDetail to its key, then Load).
    /// </summary>
    public class ReviewDetailLogCollection : TradeCollection<ReviewDetailLog>, IReviewDetailLogCollection
    {
        /// <summary>
        /// Key of the review detail whose log Load() lists.
        /// </summary>
        public int ReviewDetail { get; set; }

        /// <summary>
        /// Loads the log of ReviewDetail.
        /// </summary>
        public override Result Load()
        {
            DBOperativeCollection ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewDetailLog.ReviewDetailKey", ComparisonOperator.Equal, ReviewDetail));
            return Load(ops);
        }
    }

    // The other collections of the components.
    public class ReviewDetailCollection : TradeCollection<ReviewDetail> { }
    public class LicenseDetailCollection : TradeCollection<LicenseDetail> { }
    public class ReviewAttachmentCollection : TradeCollection<ReviewAttachment> { }
    public class ReviewLogCollection : TradeCollection<ReviewLog> { }

    // Lists for the lookups and popups.
    public class TradeLicenseCollection : TradeCollection<TradeLicense> { }
    public class ReviewResultCollection : TradeCollection<ReviewResult> { }
    public class FilterCodeCollection : TradeCollection<FilterCode> { }
    public class LicenseDetailTypeCollection : TradeCollection<LicenseDetailType> { }
    public class ReviewDetailTypeCollection : TradeCollection<ReviewDetailType> { }
}
