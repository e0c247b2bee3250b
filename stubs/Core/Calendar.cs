// Stand-in for the Welririx framework (not available here): calendar populator contract and its items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welririx.Core.Calendar
{
    public interface ICalendarPopulator
    {
        Result GetSummaryCalendarItems(ISummaryCalendarItemCollection items, string[] employeeIds, bool showCompleted, bool showUnassigned);
        Result GetDetailCalendarItems(IDetailCalendarItemCollection items, string[] employeeIds, bool showCompleted, bool showUnassigned);
        Result OnZoom(string key);
        Result OnRescheduleItem(string key, string employeeId, DateTime start, IDetailCalendarItemCollection items);
    }

    public interface ISummaryCalendarItemCollection
    {
        DateTime BeginRange { get; }
        DateTime EndRange { get; }
        void Add(SummaryCalendarItem item);
    }

    public interface IDetailCalendarItemCollection
    {
        DateTime BeginRange { get; }
        DateTime EndRange { get; }
        void Add(DetailCalendarItem item);
        /// <summary>Makes the items of this type draggable (those added so far and later ones).</summary>
        void SetCanReschedule(bool canReschedule, string itemType);
    }

    /// <summary>A day's summary line.</summary>
    public class SummaryCalendarItem
    {
        public DateTime Date { get; }
        public string Text { get; }
        public SummaryCalendarItem(DateTime date, string text) { Date = date; Text = text; }
    }

    public class DetailCalendarItem
    {
        public string Key { get; }
        public DateTime Start { get; }
        public DateTime End { get; }
        public string ItemType { get; }
        public string EmployeeID { get; }
        public string Description { get; }
        public object Tag { get; }
        public bool CanReschedule { get; set; }

        public DetailCalendarItem(string key, DateTime start, DateTime end, string itemType, string employeeId, string description, object tag)
        {
            Key = key; Start = start; End = end; ItemType = itemType; EmployeeID = employeeId; Description = description; Tag = tag;
        }
    }

    public class SummaryCalendarItemCollection : ISummaryCalendarItemCollection, IEnumerable<SummaryCalendarItem>
    {
        readonly List<SummaryCalendarItem> items = new List<SummaryCalendarItem>();
        public DateTime BeginRange { get; }
        public DateTime EndRange { get; }
        public SummaryCalendarItemCollection(DateTime begin, DateTime end) { BeginRange = begin; EndRange = end; }
        public void Add(SummaryCalendarItem item) => items.Add(item);
        public IEnumerator<SummaryCalendarItem> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class DetailCalendarItemCollection : IDetailCalendarItemCollection, IEnumerable<DetailCalendarItem>
    {
        readonly List<DetailCalendarItem> items = new List<DetailCalendarItem>();
        readonly HashSet<string> reschedulable = new HashSet<string>();
        public DateTime BeginRange { get; }
        public DateTime EndRange { get; }
        public DetailCalendarItemCollection(DateTime begin, DateTime end) { BeginRange = begin; EndRange = end; }

        public void Add(DetailCalendarItem item)
        {
            if (reschedulable.Contains(item.ItemType)) item.CanReschedule = true;
            items.Add(item);
        }

        public void SetCanReschedule(bool canReschedule, string itemType)
        {
            if (canReschedule) reschedulable.Add(itemType); else reschedulable.Remove(itemType);
            foreach (var i in items.Where(i => i.ItemType == itemType)) i.CanReschedule = canReschedule;
        }

        public IEnumerator<DetailCalendarItem> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
