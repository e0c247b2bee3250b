using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.TradeLicense
{
    public class TradeLicense : BusinessComponent, ITradeLicense
    {
        /// <summary>Result code of AddReview for a review type that is not of the license's type.</summary>
        public const long InvalidReviewType = 3885004L;

        LicenseDetailCollection details;
        ReviewCollection reviews;

        [ComponentKey] public int TradeLicenseKey { get; set; }
        public string LicenseNumber { get; set; }
        public string BusinessName { get; set; }
        public ILicenseType LicenseType { get; set; }
        public ITradeStatus TradeStatus { get; set; }
        public IProcessState ProcessState { get; set; }
        public DateTime? GracePeriodExpireDate { get; set; }

        public LicenseDetailCollection Details => this.Child(ref details, "TradeLicense");
        public ReviewCollection Reviews => this.Child(ref reviews, "TradeLicense");

        /// <summary>Loads the license by its LicenseNumber.</summary>
        public Result LoadByID()
        {
            var ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "TradeLicense.LicenseNumber", ComparisonOperator.Equal, LicenseNumber.Trim()));
            return Load(ops);
        }

        Result EnsureLoaded()
        {
            if (TradeLicenseKey > 0) return Result.Success;
            Result r = LoadByID();
            return r.IsNoDataFound ? new Result(this, -1, ResultSeverity.Error, "Trade license " + LicenseNumber + " does not exist.") : r;
        }

        /// <summary>Stores a new review of this license: its type must be one of the license's type (else code
        /// 3885004); sets issue time, type number and assignment, and records a result entered with it.</summary>
        public Result AddReview(IReview review)
        {
            var rev = (Review)review;
            // Started without a key, the license is the one the review names (the user may change it between tries).
            string number = rev.TradeLicense.LicenseNumber;
            if (!string.IsNullOrWhiteSpace(number) && number.Trim() != (LicenseNumber ?? "").Trim()) { LicenseNumber = number; TradeLicenseKey = 0; }
            Result r = EnsureLoaded();
            if (r.HasFailed) return r;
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
            rev.ReviewTypeNumber = all.Where(x => x.ReviewType.ReviewTypeKey == type.ReviewTypeKey)
                .Select(x => x.ReviewTypeNumber).DefaultIfEmpty(0).Max() + 1;
            rev.IsAssigned = !string.IsNullOrWhiteSpace(rev.AssignedTo.EmployeeID);
            if (!string.IsNullOrWhiteSpace(rev.ReviewResult.Code)) rev.StampResult();
            rev.LastModifiedDateTime = DateTime.Now;
            r = rev.Add();
            if (r.IsSuccess) all.Add(rev);
            return r;
        }

        /// <summary>Moves the license to the next process state once every review of it has a result.</summary>
        public Result ProcessNextState()
        {
            Result r = EnsureLoaded();
            if (r.HasFailed) return r;
            Reviews.Load();
            if (Reviews.Any(x => string.IsNullOrWhiteSpace(x.ReviewResult.Code)) || ProcessState.NextStateKey <= 0)
                return Result.Success;
            ProcessState.ProcessStateKey = ProcessState.NextStateKey;
            ProcessState.LoadByKey();
            return Update();
        }
    }

    public class Review : BusinessComponent, IReview
    {
        ReviewProblemCollection problems;
        ReviewDetailCollection details;
        ReviewAttachmentCollection attachments;
        ReviewLogCollection log;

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

        public ReviewProblemCollection ReviewProblems => this.Child(ref problems, "Review");
        public ReviewDetailCollection ReviewDetails => this.Child(ref details, "Review");
        public ReviewAttachmentCollection ReviewAttachments => this.Child(ref attachments, "Review");
        public ReviewLogCollection Log => this.Child(ref log, "Review");

        /// <summary>Loads the review; its collections are read afresh on their next use (callers reload a review
        /// to see its problems as stored, e.g. after a bulk update of them).</summary>
        public override Result LoadByKey()
        {
            problems = null; details = null; attachments = null; log = null;
            return base.LoadByKey();
        }

        /// <summary>Problems whose resolution code is blank.</summary>
        public int GetOpenProblemCount()
        {
            ReviewProblems.Load();
            return ReviewProblems.Where(p => p.IsOpen).Count();
        }

        /// <summary>Fills the result defaults: result by the user, result and completion time now.</summary>
        internal void StampResult()
        {
            if (string.IsNullOrWhiteSpace(ResultBy.EmployeeID) && User != null) ResultBy.EmployeeID = User.Employee.EmployeeID;
            if (ResultDateTime == NullDefault.DateTimeDefault) ResultDateTime = DateTime.Now;
            if (CompletedDateTime == NullDefault.DateTimeDefault) CompletedDateTime = DateTime.Now;
            LastModifiedDateTime = DateTime.Now;
        }

        /// <summary>Stores the entered result.</summary>
        public Result RecordReviewResult()
        {
            StampResult();
            return Update();
        }

        /// <summary>Records the result, then by its action schedules reReview or resolves the open problems.</summary>
        public Result RecordReviewResult(IReview reReview, IReviewProblem problem)
        {
            ReviewResult.LoadByKey();
            ReviewResultAction action = ReviewResult.ResultAction;
            return Record(reReview, problem, action == ReviewResultAction.ReReview, action == ReviewResultAction.Resolve);
        }

        /// <summary>The group form: takes the result fields of result, then records with the flags deciding.</summary>
        public Result RecordReviewResult(IReview result, IReviewProblem problem, IReview reReview, bool resolve, bool reReviewFlag)
        {
            ReviewResult.Code = result.ReviewResult.Code;
            ReviewResult.LoadByKey();
            if (!string.IsNullOrWhiteSpace(result.ResultBy.EmployeeID)) ResultBy.EmployeeID = result.ResultBy.EmployeeID;
            ResultDateTime = result.ResultDateTime;
            StartDateTime = result.StartDateTime;
            CompletedDateTime = result.CompletedDateTime;
            ActualTime = result.ActualTime;
            if (!string.IsNullOrWhiteSpace(result.Comments)) Comments = result.Comments;
            return Record(reReview, problem, reReviewFlag, resolve || ReviewResult.ResultAction == ReviewResultAction.Resolve);
        }

        Result Record(IReview reReview, IReviewProblem problem, bool scheduleReReview, bool resolve)
        {
            Result r = RecordReviewResult();
            if (r.IsSuccess && scheduleReReview && reReview != null) r += ScheduleReReview(reReview);
            if (r.IsSuccess && resolve) r += ResolveOpenProblems(problem);
            return r;
        }

        /// <summary>Adds a new review of this license and type, due and assigned as reReview says.</summary>
        Result ScheduleReReview(IReview reReview)
        {
            var next = new Review { User = User, DueDate = reReview.DueDate, Comments = reReview.Comments, Department = Department };
            next.ReviewType.ReviewTypeKey = ReviewType.ReviewTypeKey;
            next.ReviewType.LoadByKey();
            next.AssignedTo.EmployeeID = reReview.AssignedTo.EmployeeID;
            next.ScheduledBy.EmployeeID = ResultBy.EmployeeID;
            return TradeLicense.AddReview(next);
        }

        /// <summary>Resolves every open problem with problem's resolution; the code defaults to the result's
        /// AutoResolveProblem.</summary>
        Result ResolveOpenProblems(IReviewProblem problem)
        {
            string code = problem != null && !string.IsNullOrWhiteSpace(problem.Resolution.Code)
                ? problem.Resolution.Code : ReviewResult.AutoResolveProblem.Code;
            Result r = Result.Success;
            ReviewProblems.Load();
            foreach (ReviewProblem p in ReviewProblems.Where(p => p.IsOpen))
            {
                p.Resolution.Code = code;
                p.ResolutionDate = problem != null && problem.ResolutionDate != NullDefault.DateTimeDefault ? problem.ResolutionDate : DateTime.Now;
                p.ResolvedBy.EmployeeID = problem != null && !string.IsNullOrWhiteSpace(problem.ResolvedBy.EmployeeID)
                    ? problem.ResolvedBy.EmployeeID : ResultBy.EmployeeID;
                if (problem != null)
                {
                    p.ResolutionVersion = problem.ResolutionVersion;
                    if (!string.IsNullOrWhiteSpace(problem.Comments)) p.Comments = problem.Comments;
                }
                r += p.Update();
            }
            return r;
        }
    }

    public class ReviewType : BusinessComponent, IReviewType
    {
        [ComponentKey] public int ReviewTypeKey { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public ILicenseType LicenseType { get; set; }

        /// <summary>Loads the review type by Code and LicenseType.LicenseTypeKey.</summary>
        public Result Load()
        {
            var ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewType.Code", ComparisonOperator.Equal, Code.Trim()));
            ops.Add(new IDOperativeByCommonID("CDR.TradeLicense", "ReviewType.LicenseType", ComparisonOperator.Equal, LicenseType.LicenseTypeKey));
            return Load(ops);
        }

        /// <summary>Fails (code 3885004) unless Code is a review type of LicenseType.</summary>
        public Result ValidateReviewType()
        {
            var t = new ReviewType { User = User, Code = Code };
            t.LicenseType.LicenseTypeKey = LicenseType.LicenseTypeKey;
            Result r = t.Load();
            return r.IsSuccess && !r.IsNoDataFound ? r
                : new Result(this, TradeLicense.InvalidReviewType, ResultSeverity.Error, "Invalid review type " + Code + ".");
        }
    }

    /// <summary>A review result code (the key) and what recording it leads to.</summary>
    public class ReviewResult : BusinessComponent, IReviewResult
    {
        [ComponentKey] public string Code { get; set; }
        public string Description { get; set; }
        public ReviewResultAction ResultAction { get; set; }
        public IResolutionCode AutoResolveProblem { get; set; }
    }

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

        internal bool IsOpen => string.IsNullOrWhiteSpace(Resolution.Code);
    }

    public class ReviewDetail : BusinessComponent, IReviewDetail
    {
        [ComponentKey] public int ReviewDetailKey { get; set; }
        public IReview Review { get; set; }
        public IReviewDetailType ReviewDetailType { get; set; }
        public string Value { get; set; }
        public string Comments { get; set; }

        /// <summary>Stores a new detail and loads its type (for display).</summary>
        public override Result Add()
        {
            Result r = base.Add();
            if (r.IsSuccess) ReviewDetailType.LoadByKey();
            return r;
        }

        /// <summary>Stores the detail and logs each changed value.</summary>
        public Result UpdateReviewDetail()
        {
            var old = new ReviewDetail { User = User, ReviewDetailKey = ReviewDetailKey };
            old.LoadByKey();
            Result r = Update();
            if (r.IsSuccess) r += LogChange("Value", old.Value, Value) + LogChange("Comments", old.Comments, Comments);
            return r;
        }

        Result LogChange(string field, string oldValue, string newValue)
        {
            if (oldValue == newValue) return Result.Success;
            return new ReviewDetailLog
            {
                ReviewDetailKey = ReviewDetailKey, LogDateTime = DateTime.Now, FieldName = field,
                EmployeeID = User?.Employee.EmployeeID ?? " ", OldValue = oldValue, NewValue = newValue
            }.Add();
        }

        /// <summary>Removes the agency's own child records of the detail; this agency keeps none.</summary>
        public Result RemoveAgencyChildren() => Result.Success;
    }

    public class LicenseDetail : BusinessComponent, ILicenseDetail
    {
        [ComponentKey] public int LicenseDetailKey { get; set; }
        public ITradeLicense TradeLicense { get; set; }
        public ILicenseDetailType LicenseDetailType { get; set; }
        public string Value { get; set; }

        /// <summary>Stores the new detail (and loads its type for display).</summary>
        public Result AddLicenseDetail()
        {
            Result r = Add();
            if (r.IsSuccess) LicenseDetailType.LoadByKey();
            return r;
        }
    }
}
