/*
 * Wraps one Analysis for display in a list. It passes through its fields, builds an absolute image
 * URL, and shows either a relative time or a full Persian-calendar date, depending on
 * ShowFullDate.
 */
using System.ComponentModel;
using RALMEBEX.App.Helpers;
using RALMEBEX.App.MVVM.Models;

namespace RALMEBEX.App.MVVM.ViewModels;

public class AnalysisItemViewModel : INotifyPropertyChanged
{
    private bool showFullDate = false;
    private static readonly string BaseUrl = RALMEBEX.App.Resources.Config.ApiConfig.BaseUrl;

    public Analysis Analysis { get; }
    public bool ShowFullDate
    {
        get => showFullDate;
        // TimeDisplay is computed from ShowFullDate, so it is announced too; otherwise bound text
        // would keep the old format.
        set { if (showFullDate == value) return; showFullDate = value; OnPropertyChanged(nameof(TimeDisplay)); OnPropertyChanged(nameof(ShowFullDate)); }
    }

    public string TimeDisplay => ShowFullDate ? GetFullDate() : TimeHelper.ToRelativeTime(Analysis.CreatedAt);
    public int Id => Analysis.Id;
    public string Description => Analysis.Description;
    public bool HasDescription => !string.IsNullOrWhiteSpace(Analysis.Description);
    public DateTime CreatedAt => Analysis.CreatedAt;
    /// <summary>
    /// URLs starting with "http" (https included) are used as they are. Anything else is prefixed
    /// with BaseUrl, so "/img/a.png" becomes BaseUrl + "/img/a.png", and a null ImageUrl yields
    /// BaseUrl alone.
    /// </summary>
    public string FullImageUrl => Analysis.ImageUrl != null && Analysis.ImageUrl.StartsWith("http")
        ? Analysis.ImageUrl
        : BaseUrl + Analysis.ImageUrl;

    public AnalysisItemViewModel(Analysis analysis)
    {
        Analysis = analysis;
    }

    private string GetFullDate()
    {
        var pc = new System.Globalization.PersianCalendar();
        // Formats as Persian year/month/day with month and day zero-padded, then the 24-hour time
        // of the same DateTime: month 2, day 7 print as "02/07".
        return $"{pc.GetYear(Analysis.CreatedAt)}/{pc.GetMonth(Analysis.CreatedAt):D2}/{pc.GetDayOfMonth(Analysis.CreatedAt):D2} - {Analysis.CreatedAt:HH:mm}";
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        => PropertyChanged?.Invoke(this, eventArgs);
    private void OnPropertyChanged(string propertyName)
        => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
}
