/*
 * Drives the signals list page: it fetches signals with a bearer token from SecureStorage, wraps
 * each one in a SignalItemViewModel, and exposes commands to refresh, add, edit, change status,
 * delete and toggle two per-item display flags. All requests share one HttpClient and the
 * configured base URL. LoadSignals and DeleteSignal pass responses through StatusCheck, which
 * turns 401, 403, 400, 404 and other failures into user feedback. A successful delete refetches
 * the whole list, while a status change only patches the matching item in place.
 */
using System.Collections.ObjectModel;
using System.Net.Http.Json;
using System.Text.Json;
using System.Windows.Input;
using PropertyChanged;
using RALMEBEX.App.Helpers;
using RALMEBEX.App.MVVM.Models;
using RALMEBEX.App.MVVM.Views;

namespace RALMEBEX.App.MVVM.ViewModels;

[AddINotifyPropertyChangedInterface]
public class SignalViewModel
{
    /// <summary>
    /// One client is reused for every request, and the auth header is set on each request instead
    /// of on the client.
    /// </summary>
    HttpClient client = new HttpClient();
    string baseUrl = RALMEBEX.App.Resources.Config.ApiConfig.BaseUrl;

    public ObservableCollection<SignalItemViewModel> Signals { get; set; } = new();
    /// <summary>
    /// Set by InitializeAsync from the stored role; it is true only for admin or trader.
    /// </summary>
    public bool CanManageSignal { get; set; }
    public bool IsRefreshing { get; set; }
    public ICommand RefreshCommand { get; }
    public ICommand AddSignalCommand { get; }
    public ICommand EditSignalCommand { get; }
    public ICommand ChangeStatusCommand { get; }
    public ICommand DeleteSignalCommand { get; }
    public ICommand ToggleTimeCommand { get; }
    public ICommand ToggleSourceTooltipCommand { get; }

    public SignalViewModel()
    {
        // Runs the full initialize, so the role is read again along with the list, and
        // IsRefreshing brackets the call for a bound refresh indicator.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await InitializeAsync();
            IsRefreshing = false;
        });

        AddSignalCommand = new Command(async () =>
        {
            await Shell.Current.Navigation.PushAsync(new AddSignalPage());
        });

        EditSignalCommand = new Command<SignalItemViewModel>(async (signal) =>
        {
            // The null-forgiving cast assumes the page's BindingContext is an AddSignalViewModel,
            // which InitForEdit fills before the page is pushed.
            var page = new AddSignalPage();
            (page.BindingContext as AddSignalViewModel)!.InitForEdit(signal);
            await Shell.Current.Navigation.PushAsync(page);
        });

        // Takes the signal id as its parameter and deletes only if the user confirms.
        DeleteSignalCommand = new Command<int>(async id =>
        {
            bool confirm = await Shell.Current.DisplayAlert(
                "حذف سیگنال",
                "آیا از حذف این سیگنال مطمئنی؟",
                "بله", "خیر"
            );

            if (confirm)
                await DeleteSignal(id);
        });

        ChangeStatusCommand = new Command<SignalItemViewModel>(async item =>
        {
            // The first two choices are always offered. Target choices depend on which take-profit
            // values are above zero. Cancelled and stop are always added last.
            var allStatuses = new List<string>
            {
                "در انتظار ورود",
                "فعال"
            };

            // Only TP1 above zero gives a single target choice mapped to CLOSED_TP. If TakeProfit
            // is not above zero, no target choice is added at all.
            if (item.TakeProfit > 0 && !(item.TakeProfit2 > 0) && !(item.TakeProfit3 > 0))
            {
                allStatuses.Add("تارگت");
            }
            else if (item.TakeProfit > 0 && (item.TakeProfit2 > 0 || item.TakeProfit3 > 0))
            {
                // TP1 plus TP2 or TP3 offers TARGET_1 and FULL_TARGET, and TARGET_2 only when TP2
                // and TP3 are both set. For example, TP1=10, TP2=12 and no TP3 gives TARGET_1 and
                // FULL_TARGET.
                allStatuses.Add("تارگت ۱");

                if (item.TakeProfit2 > 0 && item.TakeProfit3 > 0)
                    allStatuses.Add("تارگت ۲");

                allStatuses.Add("فول تارگت");
            }

            allStatuses.Add("لغو شده");
            allStatuses.Add("استاپ");

            // Maps each displayed label to the status code sent to the API.
            var statusMap = new Dictionary<string, string>
            {
                { "در انتظار ورود", "WAITING" },
                { "فعال", "ACTIVE" },
                { "تارگت ۱", "TARGET_1" },
                { "تارگت ۲", "TARGET_2" },
                { "فول تارگت", "FULL_TARGET" },
                { "لغو شده", "CANCELLED" },
                { "تارگت", "CLOSED_TP" },
                { "استاپ", "CLOSED_SL" }
            };

            var selectedFaStatus = await Shell.Current.DisplayActionSheet(
                "تغییر وضعیت",
                "انصراف",
                null,
                allStatuses.ToArray());

            // The cancel button's own text can come back as the result, so both null and that text
            // mean no choice.
            if (selectedFaStatus == null || selectedFaStatus == "انصراف")
                return;

            // A label with no mapping stops here rather than sending an unknown status.
            if (!statusMap.TryGetValue(selectedFaStatus, out var enStatus))
                return;

            await UpdateSignalStatus(item.Id, enStatus);
        });

        // Both toggles change only per-item display state, and nothing is sent to the server.
        ToggleTimeCommand = new Command<SignalItemViewModel>(signal =>
        {
            signal.ShowFullDate = !signal.ShowFullDate;
        });

        ToggleSourceTooltipCommand = new Command<SignalItemViewModel>(signal =>
        {
            signal.ShowSourceTooltip = !signal.ShowSourceTooltip;
        });
    }

    /// <summary>
    /// The list loads before the role is read, so CanManageSignal is set only after the fetch
    /// completes or its error alert closes.
    /// </summary>
    public async Task InitializeAsync()
    {
        await LoadSignals();
        var role = await SecureStorage.Default.GetAsync("role");
        CanManageSignal = role == "admin" || role == "trader";
    }

    /// <summary>
    /// Refetches the list without reading the role again.
    /// </summary>
    public Task Reload() => LoadSignals();

    public async Task LoadSignals()
    {
        try
        {
            var url = $"{baseUrl}/signals/";
            var token = await SecureStorage.Default.GetAsync("access_token");
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            using (var response = await client.SendAsync(request))
            {
                // StatusCheck has already shown feedback for any failure, so this only stops.
                var ok = await StatusCheck(response);

                if (!ok)
                    return;

                var list = await response.Content.ReadFromJsonAsync<List<Signal>>();

                // Items are replaced only when a list was parsed, so a null body leaves the
                // current items shown.
                if (list != null)
                {
                    // Clearing and then re-adding gives bound views one reset followed by one add
                    // per signal.
                    Signals.Clear();

                    foreach (var s in list)
                    {
                        Signals.Add(new SignalItemViewModel(s));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Network and JSON errors are logged and shown in an alert, and the existing items
            // stay as they were.
            Console.WriteLine($"Error: {ex.Message}");
            await Shell.Current.DisplayAlert("خطا", $"خطا: {ex.Message}", "باشه");
        }
    }

    /// <summary>
    /// Sends a PUT with a body like {"status":"ACTIVE"}. On success it sets Status on the loaded
    /// item instead of refetching the list.
    /// </summary>
    async Task UpdateSignalStatus(int signalId, string newStatus)
    {
        try
        {
            var url = $"{baseUrl}/signals/{signalId}/status";
            var token = await SecureStorage.Default.GetAsync("access_token");

            var content = new { status = newStatus };

            var request = new HttpRequestMessage(HttpMethod.Put, url);
            request.Content = JsonContent.Create(content);
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            using (var response = await client.SendAsync(request))
            {
                // This path does not use StatusCheck, so any non-success code, 401 included, shows
                // the same failure message and keeps the stored token.
                if (response.IsSuccessStatusCode)
                {
                    var signal = Signals.FirstOrDefault(s => s.Id == signalId);

                    // The change is made on the main thread, where bound UI updates happen. An id
                    // missing from the loaded list is ignored.
                    if (signal != null)
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            signal.Status = newStatus;
                        });
                }
                else
                {
                    await AlertHelper.ShowMessage("تغییر وضعیت ناموفق بود", "پیام", TimeSpan.FromSeconds(3));
                }
            }
        }
        catch (Exception e)
        {
            // Exceptions here are only written to the console, and the user sees no alert.
            Console.WriteLine("Error: " + e.Message);
        }
    }

    /// <summary>
    /// Returns true only for success codes, and shows its own message for each failure first. A 401
    /// removes the stored token before navigating to login, so later requests don't send it again.
    /// </summary>
    private async Task<bool> StatusCheck(HttpResponseMessage response)
    {
        switch (response.StatusCode)
        {
            case System.Net.HttpStatusCode.Unauthorized:
                SecureStorage.Default.Remove("access_token");
                await App.GoToLogin();

                return false;

            case System.Net.HttpStatusCode.Forbidden:
                await AlertHelper.ShowMessage("شما مجاز به انجام این عملیات نیستید", "پیام", TimeSpan.FromSeconds(3));
                return false;

            case System.Net.HttpStatusCode.BadRequest:
                // Reads an ApiError from the 400 body and shows its Detail, or generic text when
                // there is none.
                var error = await response.Content.ReadFromJsonAsync<ApiError>();

                await Shell.Current.DisplayAlert(
                    "خطا",
                    error?.Detail ?? "خطای نامشخص",
                    "باشه"
                );
                return false;
            case System.Net.HttpStatusCode.NotFound:
                await AlertHelper.ShowMessage("سیگنال پیدا نشد", "پیام", TimeSpan.FromSeconds(3));
                return false;
        }

        // Any other non-success code, such as 500, gets a generic alert.
        if (!response.IsSuccessStatusCode)
        {
            await Shell.Current.DisplayAlert("خطا", "خطای نامشخص", "باشه");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true only when the server accepts the delete. The whole list is then refetched so
    /// that it matches the server.
    /// </summary>
    public async Task<bool> DeleteSignal(int id)
    {
        try
        {
            var url = $"{baseUrl}/signals/{id}";
            var token = await SecureStorage.Default.GetAsync("access_token");

            var request = new HttpRequestMessage(HttpMethod.Delete, url);
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            using (var response = await client.SendAsync(request))
            {
                var ok = await StatusCheck(response);

                if (!ok)
                    return false;

                await AlertHelper.ShowMessage("سیگنال مورد نظر با موفقیت حذف شد", "پیام", TimeSpan.FromSeconds(3));
                await LoadSignals();
                return true;
            }
        }
        catch (Exception e)
        {
            // On an exception it shows an alert and returns false, the same result as a rejected
            // delete.
            await Shell.Current.DisplayAlert(
                "خطا",
                $"خطا: {e.Message}",
                "باشه"
            );
            return false;
        }
    }
}
