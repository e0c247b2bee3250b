using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// A trade license, its details and its reviews.
    /// </summary>
    public class TradeLicense : BusinessComponent, ITradeLicense
    {
        /// <summary>
        /// Result code of AddReview for a review type that is not of the license's type.
        /// </summary>
        public const long InvalidReviewType = 3885004L;

        #region private data members
        private LicenseDetailCollection details;
        private ReviewCollection reviews;
        #endregion

        #region properties
        [ComponentKey] public int TradeLicenseKey { get; set; }
        public string LicenseNumber { get; set; }
        public string BusinessName { get; set; }
        public ILicenseType LicenseType { get; set; }
        public ITradeStatus TradeStatus { get; set; }
        public IProcessState ProcessState { get; set; }
        public DateTime? GracePeriodExpireDate { get; set; }

        /// <summary>
        /// The license's details.
        /// </summary>
        public LicenseDetailCollection Details
        {
            get { return this.Child(ref details, "TradeLicense"); }
        }

        /// <summary>
        /// The license's reviews.
        /// </summary>
        public ReviewCollection Reviews
        {
            get { return this.Child(ref reviews, "TradeLicense"); }
        }
        #endregion

        #region methods
        /// <summary>
        /// Loads the license by its LicenseNumber.
        /// </summary>
        public Result LoadByID()
        {
            DBOperativeCollection ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "TradeLicense.LicenseNumber", ComparisonOperator.Equal, LicenseNumber.Trim()));
            return Load(ops);
        }

        private Result EnsureLoaded()
        {
            if (TradeLicenseKey > 0)
                return Result.Success;
            Result r = LoadByID();
            if (r.IsNoDataFound)
                return new Result(this, -1, ResultSeverity.Error, "Trade license " + LicenseNumber + " does not exist.");
            return r;
        }

        /// <summary>
        /// Stores a new review of this license: its type must be one of the license's type (else code
        /// 3885004); sets issue time, type number and assignment, and records a result entered with it.
        /// </summary>
        public Result AddReview(IReview review)
        {
            Review rev = (Review)review;
            // Started without a key, the license is the one the review names (the user may change it between tries).
            string number = rev.TradeLicense.LicenseNumber;
            if (!string.IsNullOrWhiteSpace(number) && number.Trim() != (LicenseNumber == null ? "" : LicenseNumber).Trim())
            {
                LicenseNumber = number;
                TradeLicenseKey = 0;
            }
            Result r = EnsureLoaded();
            if (r.HasFailed)
                return r;
            IReviewType type = rev.ReviewType;
            int licType = LicenseType.LicenseTypeKey;
            type.LicenseType.LicenseTypeKey = licType;
            Result t = string.IsNullOrWhiteSpace(type.Code) ? type.LoadByKey() : type.Load();
            if (t.HasFailed || t.IsNoDataFound || type.LicenseType.LicenseTypeKey != licType)
                return new Result(this, InvalidReviewType, ResultSeverity.Error,
                    "Review type " + type.Code + " is not a review type of license type " + LicenseType.LicenseType + ".");

            ReviewCollection all = Reviews;
            rev.TradeLicense = this;
            rev.IssuedDateTime = DateTime.Now;
            int lastNumber = 0;
            foreach (Review other in all)
            {
                if (other.ReviewType.ReviewTypeKey == type.ReviewTypeKey && other.ReviewTypeNumber > lastNumber)
                    lastNumber = other.ReviewTypeNumber;
            }
            rev.ReviewTypeNumber = lastNumber + 1;
            rev.IsAssigned = !string.IsNullOrWhiteSpace(rev.AssignedTo.EmployeeID);
            if (!string.IsNullOrWhiteSpace(rev.ReviewResult.Code))
                rev.StampResult();
            rev.LastModifiedDateTime = DateTime.Now;
            r = rev.Add();
            if (r.IsSuccess)
                all.Add(rev);
            return r;
        }

        /// <summary>
        /// Moves the license to the next process state once every review of it has a result.
        /// </summary>
        public Result ProcessNextState()
        {
            Result r = EnsureLoaded();
            if (r.HasFailed)
                return r;
            Reviews.Load();
            foreach (Review review in Reviews)
            {
                if (string.IsNullOrWhiteSpace(review.ReviewResult.Code))
                    return Result.Success;
            }
            if (ProcessState.NextStateKey <= 0)
                return Result.Success;
            ProcessState.ProcessStateKey = ProcessState.NextStateKey;
            ProcessState.LoadByKey();
            return Update();
        }
        #endregion
    }

    /// <summary>
    /// A review of a trade license, with its problems, details, attachments and log.
    /// </summary>
    public class Review : BusinessComponent, IReview
    {
        #region private data members
        private ReviewProblemCollection problems;
        private ReviewDetailCollection details;
        private ReviewAttachmentCollection attachments;
        private ReviewLogCollection log;
        #endregion

        #region properties
        [ComponentKey] public int ReviewKey { get; set; }
        public ITradeLicense TradeLicense { get; set; }
        public IReviewType ReviewType { get; set; }
        public int ReviewTypeNumber { get; set; }
        public IReviewResult ReviewResult { get; set; }
        public Employee AssignedTo { get; set; }
        public Employee ResultBy { get; set; }
        public Employee ScheduledBy { get; set; }
        public DateTime DueDate { get; set; }
        public bool IsAssigned { get; set; }
        public DateTime IssuedDateTime { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime ResultDateTime { get; set; }
        public DateTime CompletedDateTime { get; set; }
        public DateTime LastModifiedDateTime { get; set; }
        public decimal ActualTime { get; set; }
        public string Comments { get; set; }
        public string Department { get; set; }

        /// <summary>
        /// The review's problems.
        /// </summary>
        public ReviewProblemCollection ReviewProblems
        {
            get { return this.Child(ref problems, "Review"); }
        }

        /// <summary>
        /// The review's details.
        /// </summary>
        public ReviewDetailCollection ReviewDetails
        {
            get { return this.Child(ref details, "Review"); }
        }

        /// <summary>
        /// The review's attachments.
        /// </summary>
        public ReviewAttachmentCollection ReviewAttachments
        {
            get { return this.Child(ref attachments, "Review"); }
        }

        /// <summary>
        /// The review's log.
        /// </summary>
        public ReviewLogCollection Log
        {
            get { return this.Child(ref log, "Review"); }
        }
        #endregion

        #region methods
        /// <summary>
        /// Loads the review; its collections are read afresh on their next use (callers reload a review
        /// to see its problems as stored, e.g. after a bulk update of them).
        /// </summary>
        public override Result LoadByKey()
        {
            problems = null;
            details = null;
            attachments = null;
            log = null;
            return base.LoadByKey();
        }

        /// <summary>
        /// Problems whose resolution code is blank.
        /// </summary>
        public int GetOpenProblemCount()
        {
            ReviewProblems.Load();
            int count = 0;
            foreach (ReviewProblem p in ReviewProblems)
            {
                if (p.IsOpen)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Fills the result defaults: result by the user, result and completion time now.
        /// </summary>
        internal void StampResult()
        {
            if (string.IsNullOrWhiteSpace(ResultBy.EmployeeID) && User != null)
                ResultBy.EmployeeID = User.Employee.EmployeeID;
            if (ResultDateTime == NullDefault.DateTimeDefault)
                ResultDateTime = DateTime.Now;
            if (CompletedDateTime == NullDefault.DateTimeDefault)
                CompletedDateTime = DateTime.Now;
            LastModifiedDateTime = DateTime.Now;
        }

        /// <summary>
        /// Stores the entered result.
        /// </summary>
        public Result RecordReviewResult()
        {
            StampResult();
            return Update();
        }

        /// <summary>
        /// Records the result, then by its action schedules reReview or resolves the open problems.
        /// </summary>
        public Result RecordReviewResult(IReview reReview, IReviewProblem problem)
        {
            ReviewResult.LoadByKey();
            ReviewResultAction action = ReviewResult.ResultAction;
            return Record(reReview, problem, action == ReviewResultAction.ReReview, action == ReviewResultAction.Resolve);
        }

        /// <summary>
        /// The group form: takes the result fields of result, then records with the flags deciding.
        /// </summary>
        public Result RecordReviewResult(IReview result, IReviewProblem problem, IReview reReview, bool resolve, bool reReviewFlag)
        {
            ReviewResult.Code = result.ReviewResult.Code;
            ReviewResult.LoadByKey();
            if (!string.IsNullOrWhiteSpace(result.ResultBy.EmployeeID))
                ResultBy.EmployeeID = result.ResultBy.EmployeeID;
            ResultDateTime = result.ResultDateTime;
            StartDateTime = result.StartDateTime;
            CompletedDateTime = result.CompletedDateTime;
            ActualTime = result.ActualTime;
            if (!string.IsNullOrWhiteSpace(result.Comments))
                Comments = result.Comments;
            return Record(reReview, problem, reReviewFlag, resolve || ReviewResult.ResultAction == ReviewResultAction.Resolve);
        }

        private Result Record(IReview reReview, IReviewProblem problem, bool scheduleReReview, bool resolve)
        {
            Result r = RecordReviewResult();
            if (r.IsSuccess && scheduleReReview && reReview != null)
                r += ScheduleReReview(reReview);
            if (r.IsSuccess && resolve)
                r += ResolveOpenProblems(problem);
            return r;
        }

        /// <summary>
        /// Adds a new review of this license and type, due and assigned as reReview says.
        /// </summary>
        private Result ScheduleReReview(IReview reReview)
        {
            IReview next = (IReview)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.Review", null, User);
            next.DueDate = reReview.DueDate;
            next.Comments = reReview.Comments;
            next.ReviewType.ReviewTypeKey = ReviewType.ReviewTypeKey;
            next.ReviewType.LoadByKey();
            next.AssignedTo.EmployeeID = reReview.AssignedTo.EmployeeID;
            next.ScheduledBy.EmployeeID = ResultBy.EmployeeID;
            return TradeLicense.AddReview(next);
        }

        /// <summary>
        /// Resolves every open problem with problem's resolution; the code defaults to the result's
        /// AutoResolveProblem.
        /// </summary>
        private Result ResolveOpenProblems(IReviewProblem problem)
        {
            string code = problem != null && !string.IsNullOrWhiteSpace(problem.Resolution.Code)
                ? problem.Resolution.Code : ReviewResult.AutoResolveProblem.Code;
            Result r = Result.Success;
            ReviewProblems.Load();
            foreach (ReviewProblem p in ReviewProblems)
            {
                if (!p.IsOpen)
                    continue;
                p.Resolution.Code = code;
                p.ResolutionDate = problem != null && problem.ResolutionDate != NullDefault.DateTimeDefault ? problem.ResolutionDate : DateTime.Now;
                p.ResolvedBy.EmployeeID = problem != null && !string.IsNullOrWhiteSpace(problem.ResolvedBy.EmployeeID)
                    ? problem.ResolvedBy.EmployeeID : ResultBy.EmployeeID;
                if (problem != null)
                {
                    p.ResolutionVersion = problem.ResolutionVersion;
                    if (!string.IsNullOrWhiteSpace(problem.Comments))
                        p.Comments = problem.Comments;
                }
                r += p.Update();
            }
            return r;
        }
        #endregion
    }

    /// <summary>
    /// A review type of a license type.
    /// </summary>
    public class ReviewType : BusinessComponent, IReviewType
    {
        #region properties
        [ComponentKey] public int ReviewTypeKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public ILicenseType LicenseType { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Loads the review type by Code and LicenseType.LicenseTypeKey.
        /// </summary>
        public Result Load()
        {
            DBOperativeCollection ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewType.Code", ComparisonOperator.Equal, Code.Trim()));
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewType.LicenseType", ComparisonOperator.Equal, LicenseType.LicenseTypeKey));
            return Load(ops);
        }

        /// <summary>
        /// Fails (code 3885004) unless Code is a review type of LicenseType.
        /// </summary>
        public Result ValidateReviewType()
        {
            IReviewType t = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.TradeLicense.ReviewType", null, User);
            t.Code = Code;
            t.LicenseType.LicenseTypeKey = LicenseType.LicenseTypeKey;
            Result r = t.Load();
            if (r.IsSuccess && !r.IsNoDataFound)
                return r;
            return new Result(this, TradeLicense.InvalidReviewType, ResultSeverity.Error, "Invalid review type " + Code + ".");
        }
        #endregion
    }

    /// <summary>
    /// A review result code (the key) and what recording it leads to.
    /// </summary>
    public class ReviewResult : BusinessComponent, IReviewResult
    {
        [ComponentKey] public string Code { get; set; }
        public string Description { get; set; }
        public ReviewResultAction ResultAction { get; set; }
        public IResolutionCode AutoResolveProblem { get; set; }
    }

    /// <summary>
    /// A problem found by a review, and its resolution.
    /// </summary>
    public class ReviewProblem : BusinessComponent, IReviewProblem
    {
        [ComponentKey] public int ReviewProblemKey { get; set; }
        public IReview Review { get; set; }
        public string Description { get; set; }
        public IResolutionCode Resolution { get; set; }
        public DateTime ResolutionDate { get; set; }
        public Employee ResolvedBy { get; set; }
        public string ResolutionVersion { get; set; }
        public string Comments { get; set; }

        internal bool IsOpen
        {
            get { return string.IsNullOrWhiteSpace(Resolution.Code); }
        }
    }

    /// <summary>
    /// A detail (a typed value) of a review.
    /// </summary>
    public class ReviewDetail : BusinessComponent, IReviewDetail
    {
        #region properties
        [ComponentKey] public int ReviewDetailKey { get; set; }
        public IReview Review { get; set; }
        public IReviewDetailType ReviewDetailType { get; set; }
        public string Value { get; set; }
        public string Comments { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Stores a new detail and loads its type (for display).
        /// </summary>
        public override Result Add()
        {
            Result r = base.Add();
            if (r.IsSuccess)
                ReviewDetailType.LoadByKey();
            return r;
        }

        /// <summary>
        /// Stores the detail and logs each changed value.
        /// </summary>
        public Result UpdateReviewDetail()
        {
            ReviewDetail old = new ReviewDetail();
            old.User = User;
            old.ReviewDetailKey = ReviewDetailKey;
            old.LoadByKey();
            Result r = Update();
            if (r.IsSuccess)
            {
                r += LogChange("Value", old.Value, Value);
                r += LogChange("Comments", old.Comments, Comments);
            }
            return r;
        }

        private Result LogChange(string field, string oldValue, string newValue)
        {
            if (oldValue == newValue)
                return Result.Success;
            ReviewDetailLog entry = new ReviewDetailLog();
            entry.ReviewDetailKey = ReviewDetailKey;
            entry.LogDateTime = DateTime.Now;
            entry.FieldName = field;
            entry.EmployeeID = User == null || User.Employee.EmployeeID == null ? " " : User.Employee.EmployeeID;
            entry.OldValue = oldValue;
            entry.NewValue = newValue;
            return entry.Add();
        }

        /// <summary>
        /// Removes the agency's own child records of the detail; this agency keeps none.
        /// </summary>
        public Result RemoveAgencyChildren()
        {
            return Result.Success;
        }
        #endregion
    }

    /// <summary>
    /// A detail (a typed value) of a trade license.
    /// </summary>
    public class LicenseDetail : BusinessComponent, ILicenseDetail
    {
        [ComponentKey] public int LicenseDetailKey { get; set; }
        public ITradeLicense TradeLicense { get; set; }
        public ILicenseDetailType LicenseDetailType { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Stores the new detail (and loads its type for display).
        /// </summary>
        public Result AddLicenseDetail()
        {
            Result r = Add();
            if (r.IsSuccess)
                LicenseDetailType.LoadByKey();
            return r;
        }
    }
}
