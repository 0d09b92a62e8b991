/*
 * Wraps one Signal for display. Most of its fields are exposed as pass-through properties,
 * alongside derived values for the source badge, the target count and the time label.
 * ShowFullDate, ShowSourceTooltip and Status are the only settable properties, and Status writes
 * through to the wrapped Signal. Toggling ShowFullDate switches TimeDisplay between a relative
 * time and a Persian-calendar date.
 */
using RALMEBEX.App.Helpers;
using RALMEBEX.App.MVVM.Models;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;


namespace RALMEBEX.App.MVVM.ViewModels
{
    /// <summary>
    /// The primary constructor captures the Signal. Pass-through getters read it on every access,
    /// so changes made to it elsewhere raise no notifications here.
    /// </summary>
    public class SignalItemViewModel(Signal signal) : INotifyPropertyChanged
    {

        public Signal Signal { get; } = signal;

        private bool _showFullDate;
        public bool ShowFullDate
        {
            get => _showFullDate;
            set
            {
                if (_showFullDate == value) return;
                _showFullDate = value;
                // TimeDisplay is computed from this flag, so it is notified together with it.
                OnPropertyChanged(nameof(TimeDisplay));
                OnPropertyChanged(nameof(ShowFullDate));
            }
        }

        public string TimeDisplay => ShowFullDate
            ? GetFullDate()
            : TimeHelper.ToRelativeTime(Signal.CreatedAt);

        public int Id => Signal.Id;
        public string Symbol => Signal.Symbol;
        public string SignalType => Signal.SignalType;
        public string EntryPrice => Signal.EntryPrice;
        public float? StopLoss => Signal.StopLoss;

        // تارگت‌ها
        public float? TakeProfit => Signal.TakeProfit;
        public float? TakeProfit2 => Signal.TakeProfit2;
        public float? TakeProfit3 => Signal.TakeProfit3;

        public string Status
        {
            get => Signal.Status;
            set
            {
                // The new value is compared against the wrapped status, so assigning the same
                // status raises nothing. Otherwise the change is written into the shared Signal
                // object.
                if (Status == value) return;
                Signal.Status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public string Notes => Signal.Notes;
        public DateTime CreatedAt => Signal.CreatedAt;
        public string Source => Signal.Source;

        /// <summary>
        /// The badge appears only for "ai" or "bot". "bot" gets the icon glyph and "ai" gets the
        /// text label, and every other source gets empty strings and no tooltip text.
        /// </summary>
        public bool ShowSourceBadge => Source == "ai" || Source == "bot";

        public bool ShowSourceIcon => Source == "bot";
        public bool ShowSourceText => Source == "ai";

        public string SourceBadgeIcon
        {
            get
            {
                if (Source == "bot")
                    return "\uF544";
                return string.Empty;
            }
        }

        public string SourceBadgeText
        {
            get
            {
                if (Source == "ai")
                    return "AI";
                return string.Empty;
            }
        }

        public string SourceTooltipText
        {
            get
            {
                switch (Source)
                {
                    case "ai":
                        return "این سیگنال توسط هوش مصنوعی صادر شده است";
                    case "bot":
                        return "این سیگنال توسط ربات صادر شده است";
                    default:
                        return string.Empty;
                }
            }
        }

        private bool _showSourceTooltip;
        public bool ShowSourceTooltip
        {
            get => _showSourceTooltip;
            set
            {
                if (_showSourceTooltip == value) return;
                _showSourceTooltip = value;
                OnPropertyChanged(nameof(ShowSourceTooltip));
            }
        }

        // محاسبه تعداد تارگت‌ها
        public int TargetCount
        {
            get
            {
                // Counts how many of the three take-profit values are set. For example, TakeProfit
                // and TakeProfit3 set give 2, which makes HasMultipleTargets true and selects the
                // plural label.
                int count = 0;
                if (TakeProfit.HasValue) count++;
                if (TakeProfit2.HasValue) count++;
                if (TakeProfit3.HasValue) count++;
                return count;
            }
        }

        /// <summary>
        /// When no targets are set, both flags are false and TargetsLabel still returns the
        /// singular form.
        /// </summary>
        public bool HasSingleTarget => TargetCount == 1;
        public bool HasMultipleTargets => TargetCount > 1;

        public string TargetsLabel => TargetCount > 1
            ? "اهداف:"
            : "هدف:";

        /// <summary>
        /// Converts CreatedAt to Persian-calendar year, month and day, pads month and day to two
        /// digits, and appends the 24-hour time taken from CreatedAt with no time-zone conversion.
        /// </summary>
        private string GetFullDate()
        {
            var pc = new PersianCalendar();
            int y = pc.GetYear(Signal.CreatedAt);
            int m = pc.GetMonth(Signal.CreatedAt);
            int d = pc.GetDayOfMonth(Signal.CreatedAt);
            var time = Signal.CreatedAt.ToString("HH:mm");
            return $"{y}/{m:D2}/{d:D2} - {time}";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
