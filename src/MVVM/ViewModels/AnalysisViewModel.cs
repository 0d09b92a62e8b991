/*
 * Shows the list of analyses as AnalysisItemViewModel rows and offers refresh, add, edit, delete
 * and date-format toggling. InitializeAsync loads the list and then derives CanManageAnalysis from
 * the stored role. Every HTTP response passes through StatusCheck, which gives the user feedback
 * for known failure codes and reports whether the caller should go on. Deleting asks for
 * confirmation, sends DELETE, shows a success message and reloads the whole list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http.Json;
using System.Net;
using System.Windows.Input;
using RALMEBEX.App.MVVM.Models;
using RALMEBEX.App.Helpers;
using RALMEBEX.App.MVVM.Views;

namespace RALMEBEX.App.MVVM.ViewModels;

public class AnalysisViewModel : INotifyPropertyChanged
{
    private bool canManageAnalysis;
    private HttpClient client = new();
    private string baseUrl = RALMEBEX.App.Resources.Config.ApiConfig.BaseUrl;
    /// <summary>
    /// LoadAnalyses refills this instance in place rather than assigning a new collection.
    /// </summary>
    private ObservableCollection<AnalysisItemViewModel> analyses = new();
    private bool isRefreshing;

    public ObservableCollection<AnalysisItemViewModel> Analyses
    {
        get => analyses;
        set { if (Equals(analyses, value)) return; analyses = value; OnPropertyChanged(nameof(Analyses)); }
    }

    public bool CanManageAnalysis
    {
        get => canManageAnalysis;
        set { if (canManageAnalysis == value) return; canManageAnalysis = value; OnPropertyChanged(nameof(CanManageAnalysis)); }
    }

    public bool IsRefreshing
    {
        get => isRefreshing;
        set { if (isRefreshing == value) return; isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); }
    }

    public ICommand RefreshCommand { get; }
    public ICommand AddAnalysisCommand { get; }
    public ICommand EditAnalysisCommand { get; }
    public ICommand DeleteAnalysisCommand { get; }
    public ICommand ToggleTimeCommand { get; }

    public AnalysisViewModel()
    {
        // IsRefreshing brackets a full InitializeAsync, so a pull-to-refresh also re-reads the
        // role.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await InitializeAsync();
            IsRefreshing = false;
        });

        AddAnalysisCommand = new Command(async () =>
        {
            await Shell.Current.Navigation.PushAsync(new AddAnalysisPage());
        });

        // The new page's BindingContext is expected to be an AddAnalysisViewModel. InitForEdit
        // receives the item before the page is pushed.
        EditAnalysisCommand = new Command<AnalysisItemViewModel>(async (analysis) =>
        {
            var page = new AddAnalysisPage();
            (page.BindingContext as AddAnalysisViewModel)!.InitForEdit(analysis!);
            await Shell.Current.Navigation.PushAsync(page);
        });

        // The parameter is the analysis Id, not the item view model.
        DeleteAnalysisCommand = new Command<int>(async (id) =>
        {
            var confirm = await Shell.Current.DisplayAlert(
                "حذف تحلیل",
                "آیا از حذف این تحلیل مطمئنی؟",
                "بله", "خیر");

            if (confirm)
                await DeleteAnalysis(id);
        });

        // Flips only the tapped row. The item raises TimeDisplay itself, so its text switches
        // between relative and full date.
        ToggleTimeCommand = new Command<AnalysisItemViewModel>((analysis) =>
        {
            analysis.ShowFullDate = !analysis.ShowFullDate;
        });
    }

    public async Task InitializeAsync()
    {
        await LoadAnalyses();
        var role = await SecureStorage.Default.GetAsync("role");
        // Any other role, including a missing one (null), gives false.
        CanManageAnalysis = role == "admin" || role == "trader";
    }

    public async Task LoadAnalyses()
    {
        try
        {
            var url = baseUrl + "/analyses/";
            var token = await SecureStorage.Default.GetAsync("access_token");
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            using var response = await client.SendAsync(request);

            // On false, StatusCheck has already shown feedback or started the login redirect.
            if (!await StatusCheck(response)) return;

            var items = await response.Content.ReadFromJsonAsync<List<Analysis>>();
            if (items is not null)
            {
                Analyses.Clear();
                foreach (var item in items)
                    Analyses.Add(new AnalysisItemViewModel(item));
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex.Message}");
            await Shell.Current.DisplayAlert("خطا", "خطا: " + ex.Message, "باشه");
        }
    }

    /// <summary>
    /// Maps a response to feedback and returns true only for success codes. On 401 the stored token
    /// is removed before going to login. 403 and 404 show a three-second message through
    /// AlertHelper, and 400 shows the ApiError Detail or a generic text. Loading and deleting share
    /// this method, so both show the same not-found message.
    /// </summary>
    private async Task<bool> StatusCheck(HttpResponseMessage response)
    {
        switch (response.StatusCode)
        {
            case HttpStatusCode.Unauthorized:
                SecureStorage.Default.Remove("access_token");
                await App.GoToLogin();
                return false;
            case HttpStatusCode.Forbidden:
                await AlertHelper.ShowMessage("شما مجاز به انجام این عملیات نیستید", "پیام", TimeSpan.FromSeconds(3));
                return false;
            case HttpStatusCode.BadRequest:
                var error = await response.Content.ReadFromJsonAsync<ApiError>();
                await Shell.Current.DisplayAlert("خطا", error?.Detail ?? "خطای نامشخص", "باشه");
                return false;
            case HttpStatusCode.NotFound:
                await AlertHelper.ShowMessage("تحلیل پیدا نشد", "پیام", TimeSpan.FromSeconds(3));
                return false;
            default:
                // Covers every 2xx code, so a DELETE answered with 204 still counts as success.
                if (response.IsSuccessStatusCode) return true;
                await Shell.Current.DisplayAlert("خطا", "خطای نامشخص", "باشه");
                return false;
        }
    }

    /// <summary>
    /// Returns true after the success message and the reload, whether or not the reload itself
    /// succeeds; false means StatusCheck rejected the response or an exception was shown.
    /// </summary>
    public async Task<bool> DeleteAnalysis(int id)
    {
        try
        {
            var url = $"{baseUrl}/analyses/{id}";
            var token = await SecureStorage.Default.GetAsync("access_token");
            var request = new HttpRequestMessage(HttpMethod.Delete, url);
            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            using var response = await client.SendAsync(request);

            if (!await StatusCheck(response)) return false;

            // The message is awaited before reloading, so the list refreshes after it closes.
            await AlertHelper.ShowMessage("تحلیل مورد نظر با موفقیت حذف شد", "پیام", TimeSpan.FromSeconds(3));
            await LoadAnalyses();
            return true;
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert("خطا", "خطا: " + ex.Message, "باشه");
            return false;
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        => PropertyChanged?.Invoke(this, eventArgs);
    /// <summary>
    /// Wraps a property name in event args for the protected overload.
    /// </summary>
    private void OnPropertyChanged(string propertyName)
        => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
}
