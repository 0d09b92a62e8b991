/*
 * Loads the user list from the API and lets an operator delete users, ban or unban them, or change
 * their role. Every request carries a bearer token read from SecureStorage. LoadUsers must be
 * called from outside, because the constructor only wires up commands. ManageUserCommand opens an
 * action sheet, and the chosen label leads either to a confirmed DELETE or to a PUT with a small
 * JSON body. Results update the shared Users collection or the selected User object on the main
 * thread, and every failure ends in an alert.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Windows.Input;
using RALMEBEX.App.MVVM.Models;

namespace RALMEBEX.App.MVVM.ViewModels;

public class AdminViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// One client serves all three requests. Each call builds its own HttpRequestMessage, so the
    /// Authorization header is set per request and never accumulates on the client.
    /// </summary>
    private readonly HttpClient _client = new();
    private static readonly string BaseUrl = RALMEBEX.App.Resources.Config.ApiConfig.BaseUrl;

    /// <summary>
    /// LoadUsers clears and refills this same instance instead of replacing it, so bound views keep
    /// one collection; the setter raises a change only when a different instance is assigned.
    /// </summary>
    private ObservableCollection<User> users = new();
    public ObservableCollection<User> Users
    {
        get => users;
        set { if (Equals(users, value)) return; users = value; OnPropertyChanged(nameof(Users)); }
    }

    /// <summary>
    /// True for the whole of LoadUsers and reset in its finally block, so early returns and
    /// exceptions also clear it.
    /// </summary>
    private bool isLoading;
    public bool IsLoading
    {
        get => isLoading;
        set { if (isLoading == value) return; isLoading = value; OnPropertyChanged(nameof(IsLoading)); }
    }

    public ICommand ManageUserCommand { get; }
    public ICommand BackCommand { get; }

    public AdminViewModel()
    {
        BackCommand = new Command(async () =>
            await Shell.Current.Navigation.PopAsync()
        );

        // The tapped User arrives as the command parameter.
        ManageUserCommand = new Command<User>(async (user) =>
            await ShowManageSheet(user)
        );
    }

    public async Task LoadUsers()
    {
        try
        {
            IsLoading = true;
            var token = await SecureStorage.Default.GetAsync("access_token");
            var request = new HttpRequestMessage(HttpMethod.Get, $"{BaseUrl}/users/");
            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            using var response = await _client.SendAsync(request);

            // 401 is tested before the general failure branch, so an expired session goes to login
            // instead of showing an alert.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                await App.GoToLogin();
                return;
            }

            if (!response.IsSuccessStatusCode)
            {
                // An error body that is not JSON makes this read throw, which lands in the catch
                // and shows the connection message instead.
                var error = await response.Content.ReadFromJsonAsync<ApiError>();
                await Shell.Current.DisplayAlert("خطا", error?.Detail ?? "عملیات ناموفق بود", "باشه");
                return;
            }

            var items = await response.Content.ReadFromJsonAsync<List<User>>();
            // A null result, such as a JSON body of null, leaves the current list untouched.
            if (items is not null)
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The clear and refill are queued to the UI thread, so they can run after
                    // LoadUsers has returned and IsLoading is already false.
                    Users.Clear();
                    foreach (var u in items) Users.Add(u);
                });
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex.Message}");
            await Shell.Current.DisplayAlert("خطا", "ارتباط با سرور برقرار نشد", "باشه");
        }
        finally { IsLoading = false; }
    }

    private async Task ShowManageSheet(User user)
    {
        // The ban entry is worded from the user's current state, and the same string is matched
        // again below.
        var banOption = user.IsBanned ? "رفع بن کاربر" : "بن کردن کاربر";
        var option = await Shell.Current.DisplayActionSheet(
            $"مدیریت: {user.FullName}",
            "انصراف", "حذف کاربر",
            banOption,
            "تغییر نقش به کاربر عادی",
            "تغییر نقش به تریدر",
            "تغییر نقش به ادمین"
        );

        // The action sheet returns null when it is dismissed without a choice.
        if (option == null || option == "انصراف") return;

        if (option == "حذف کاربر")
        {
            var confirm = await Shell.Current.DisplayAlert(
                "حذف کاربر",
                $"آیا از حذف {user.FullName} مطمئنی؟ این عملیات قابل بازگشت نیست.",
                "بله، حذف کن", "انصراف");
            if (!confirm) return;
            await DeleteUser(user);
            return;
        }

        // The ban case sits first as a guard, because banOption is a runtime string and cannot be
        // a constant pattern. It sends the inverse of the current state: IsBanned false gives {
        // is_banned = true }. Property names are serialised as written.
        object? body = option switch
        {
            _ when option == banOption            => new { is_banned = !user.IsBanned },
            "تغییر نقش به کاربر عادی"             => new { role = "user" },
            "تغییر نقش به تریدر"                  => new { role = "trader" },
            "تغییر نقش به ادمین"                  => new { role = "admin" },
            _                                     => null
        };

        // A null body is reached only for a label not listed above.
        if (body is null) return;
        await SendManageRequest(user, body);
    }

    /// <summary>
    /// PUTs the body to /users/{id}/manage. On success only IsBanned and Role are copied from the
    /// returned user onto the instance already in Users, so the list is not reloaded. Any
    /// non-success status, 401 included, shows the error Detail or a generic message.
    /// </summary>
    private async Task SendManageRequest(User user, object body)
    {
        try
        {
            var token = await SecureStorage.Default.GetAsync("access_token");
            var request = new HttpRequestMessage(HttpMethod.Put, $"{BaseUrl}/users/{user.Id}/manage")
            {
                Content = JsonContent.Create(body)
            };
            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            using var response = await _client.SendAsync(request);

            if (response.IsSuccessStatusCode)
            {
                var updated = await response.Content.ReadFromJsonAsync<User>();
                if (updated is not null)
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        user.IsBanned = updated.IsBanned;
                        user.Role     = updated.Role;
                    });
            }
            else
            {
                var error = await response.Content.ReadFromJsonAsync<ApiError>();
                await Shell.Current.DisplayAlert("خطا", error?.Detail ?? "عملیات ناموفق بود", "باشه");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex.Message}");
            await Shell.Current.DisplayAlert("خطا", "ارتباط با سرور برقرار نشد", "باشه");
        }
    }

    /// <summary>
    /// DELETEs /users/{id}. On success the exact object that was passed in is removed from Users on
    /// the UI thread, and no reload follows.
    /// </summary>
    private async Task DeleteUser(User user)
    {
        try
        {
            var token = await SecureStorage.Default.GetAsync("access_token");
            var request = new HttpRequestMessage(HttpMethod.Delete, $"{BaseUrl}/users/{user.Id}");
            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            using var response = await _client.SendAsync(request);

            if (response.IsSuccessStatusCode)
            {
                MainThread.BeginInvokeOnMainThread(() => Users.Remove(user));
            }
            else
            {
                var error = await response.Content.ReadFromJsonAsync<ApiError>();
                await Shell.Current.DisplayAlert("خطا", error?.Detail ?? "حذف ناموفق بود", "باشه");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex.Message}");
            await Shell.Current.DisplayAlert("خطا", "ارتباط با سرور برقرار نشد", "باشه");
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
