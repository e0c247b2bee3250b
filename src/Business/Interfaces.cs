/*
 * Declares the contracts through which callers reach the trade-license review components:
 * licenses, reviews, review types, results, problems, details, their collections and the small
 * components they reference. Many references are get-only, so callers fill a key or code on the
 * component already attached instead of replacing it. For example, they set
 * review.ReviewType.ReviewTypeKey and then load it. ReviewResultAction decides what recording a
 * review's result leads to: scheduling a new review, resolving open problems, or nothing more.
 */
using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>What recording a result leads to. Spellings of one meaning share a value.</summary>
    public enum ReviewResultAction
    {
        /// <summary>
        /// None leads to no follow-up. Review compares the loaded action only with ReReview and
        /// Resolve, so every alias matches through its shared value. For example, a stored
        /// RescheduleReview (1) equals ReReview.
        /// </summary>
        None = 0,
        ReReview = 1, Rereview = 1, RescheduleReview = 1,
        Resolve = 2, ResolveReview = 2
    }

    public interface IReview : IComponent
    {
        int ReviewKey { get; set; }
        ITradeLicense TradeLicense { get; }
        IReviewType ReviewType { get; }
        /// <summary>
        /// Set by TradeLicense.AddReview to one more than the highest number among the license's
        /// reviews of the same type. Existing numbers 1 and 2 give 3.
        /// </summary>
        int ReviewTypeNumber { get; }
        IReviewResult ReviewResult { get; set; }
        Employee AssignedTo { get; set; }
        Employee ResultBy { get; set; }
        Employee ScheduledBy { get; }
        DateTime DueDate { get; set; }
        bool IsAssigned { get; set; }
        DateTime IssuedDateTime { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime ResultDateTime { get; set; }
        DateTime CompletedDateTime { get; set; }
        DateTime LastModifiedDateTime { get; set; }
        decimal ActualTime { get; set; }
        string Comments { get; set; }
        string Department { get; set; }
        bool ProcessCollectionsRecursively { get; set; }
        /// <summary>
        /// These collections are created and loaded on first read, and again when the review's key
        /// changes. Review.LoadByKey drops them so they are read afresh.
        /// </summary>
        ReviewProblemCollection ReviewProblems { get; }
        ReviewDetailCollection ReviewDetails { get; }
        ReviewAttachmentCollection ReviewAttachments { get; }
        ReviewLogCollection Log { get; }
        Result Update();
        int GetOpenProblemCount();
        Result RecordReviewResult();
        Result RecordReviewResult(IReview reReview, IReviewProblem problem);
        /// <summary>
        /// Copies the result code, result times, actual time and non-blank result-by and comments
        /// from result. resolve is also forced true when the loaded result's action is Resolve.
        /// Rescheduling depends on reReviewFlag alone and happens only when reReview is not null.
        /// </summary>
        Result RecordReviewResult(IReview result, IReviewProblem problem, IReview reReview, bool resolve, bool reReviewFlag);
    }

    public interface ITradeLicense : IComponent
    {
        int TradeLicenseKey { get; set; }
        string LicenseNumber { get; set; }
        ILicenseType LicenseType { get; }
        ITradeStatus TradeStatus { get; }
        IProcessState ProcessState { get; }
        DateTime? GracePeriodExpireDate { get; }
        LicenseDetailCollection Details { get; }
        ReviewCollection Reviews { get; }
        Result LoadByID();
        /// <summary>
        /// If the review names a different license number, that license is loaded first. Fails with
        /// code 3885004 when the review's type does not belong to the license's license type.
        /// </summary>
        Result AddReview(IReview review);
        /// <summary>
        /// Reloads the reviews and advances only when each one has a result code and NextStateKey
        /// is above zero. Otherwise it returns success and changes nothing.
        /// </summary>
        Result ProcessNextState();
    }

    public interface IReviewType : IComponent
    {
        int ReviewTypeKey { get; set; }
        string Code { get; set; }
        string Description { get; }
        ILicenseType LicenseType { get; }
        /// <summary>
        /// Matches the trimmed Code together with LicenseType.LicenseTypeKey, so the same code
        /// under another license type finds no data.
        /// </summary>
        Result Load();
        Result ValidateReviewType();
    }

    public interface IReviewResult : IComponent
    {
        string Code { get; set; }
        string Description { get; }
        ReviewResultAction ResultAction { get; }
        /// <summary>
        /// Resolution code given to open problems when the problem passed to RecordReviewResult has
        /// a blank code or is null.
        /// </summary>
        IResolutionCode AutoResolveProblem { get; }
        Result Clear();
    }

    public interface IReviewProblem : IComponent
    {
        int ReviewProblemKey { get; set; }
        DateTime ResolutionDate { get; set; }
        /// <summary>
        /// A problem counts as open while this code is blank; resolving a problem fills it.
        /// </summary>
        IResolutionCode Resolution { get; }
        Employee ResolvedBy { get; }
        string ResolutionVersion { get; set; }
        string Comments { get; set; }
    }

    public interface IReviewCollection : IComponent, System.Collections.IEnumerable
    {
        int Count { get; }
        Result Clear();
        Result Load(DBOperativeCollection ops);
        Result Add(IReview review);
    }

    public interface IReviewProblemCollection : IComponent, System.Collections.IEnumerable
    {
        int Count { get; }
        Result Clear();
        Result Add(IReviewProblem problem);
        /// <summary>
        /// All updates run in one transaction begun and committed on the first item. If any update
        /// fails, the whole transaction rolls back. An empty collection returns success.
        /// </summary>
        Result ManageBulkUpdateReviewProblems();
    }

    public interface IReviewTypeCollection : IComponent, System.Collections.IEnumerable
    {
        int Count { get; }
        Result Load(DBOperativeCollection ops);
    }

    public interface IReviewDetail : IComponent
    {
        int ReviewDetailKey { get; set; }
        IReview Review { get; }
        IReviewDetailType ReviewDetailType { get; }
        Result UpdateReviewDetail();
        Result RemoveAgencyChildren();
        Result Add();
        Result BeginTransaction();
        Result CommitTransaction();
        Result RollBackTransaction();
    }

    public interface IReviewDetailLogCollection : IComponent
    {
        /// <summary>Key of the review detail whose log Load() lists.</summary>
        int ReviewDetail { get; set; }
        /// <summary>
        /// Lists only entries whose ReviewDetailKey equals ReviewDetail, so set that property
        /// before calling.
        /// </summary>
        Result Load();
    }

    public interface ILicenseDetail : IComponent
    {
        int LicenseDetailKey { get; set; }
        ILicenseDetailType LicenseDetailType { get; }
        ITradeLicense TradeLicense { get; }
        Result AddLicenseDetail();
        Result Update();
    }

    public interface IConstraint : IComponent
    {
        CDRConstraintsEnum Setting { get; }
        Result Load(DBOperativeCollection ops);
        Result Clear();
    }

    // Small referenced components.
    public interface ILicenseType : IComponent
    {
        int LicenseTypeKey { get; set; }
        /// <summary>The license type's name (an interface member, as a class member may not share its class's name).</summary>
        string LicenseType { get; set; }
    }

    public interface ITradeStatus : IComponent { string Code { get; set; } }

    public interface IProcessState : IComponent
    {
        int ProcessStateKey { get; set; }
        /// <summary>
        /// Zero or below means there is no next state, and ProcessNextState leaves the license
        /// where it is.
        /// </summary>
        int NextStateKey { get; }
    }

    public interface IResolutionCode : IComponent { string Code { get; set; } }

    public interface IAccessItem : IComponent { int AccessId { get; } }

    public interface ILicenseDetailType : IComponent
    {
        int LicenseDetailTypeKey { get; set; }
        string Description { get; }
        IAccessItem AccessItem { get; }
    }

    public interface IReviewDetailType : IComponent
    {
        int ReviewDetailTypeKey { get; set; }
        string ClassName { get; }
        IAccessItem AccessItem { get; }
    }
}
