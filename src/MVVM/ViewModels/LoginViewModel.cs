/*
 * Signs a user in: LoginCommand calls Login, which posts the bound currentLogin as JSON to the
 * /login endpoint, parses a LoginResponse and lets StatusCheck turn error status codes into
 * alerts. Only when Login returns true are the access token, full name and role written to secure
 * storage. After that the command sets a just_logged_in flag and switches to the main app.
 * Failures return false rather than throwing, and most of them show an alert first.
 */
using RALMEBEX.App.MVVM.Models;
using System.Net.Http.Json;
using System.Windows.Input;
using Microsoft.Maui.Storage;
namespace RALMEBEX.App.MVVM.ViewModels
{
    public class LoginViewModel
    {
        HttpClient client = new HttpClient();
        string baseUrl = RALMEBEX.App.Resources.Config.ApiConfig.BaseUrl;
        public LoginRequest currentLogin { get; set; }

        public ICommand LoginCommand { get; set; }


        public LoginViewModel()
        {
            currentLogin = new LoginRequest();

            // Navigation runs only on success; a false result leaves the user on this page with
            // whatever alert Login already showed.
            LoginCommand = new Command(async () =>
            {
                if (await Login())
                {
                    await SecureStorage.Default.SetAsync("just_logged_in", "true");
                    await App.GoToMainApp();
                }

            });
        }


        public async Task<bool> Login()
        {
            try
            {
                string url = $"{baseUrl}/login";
                using (var response = await client.PostAsJsonAsync(url, currentLogin))
                {
                    // The body is parsed before the status is checked. A null body returns false
                    // with no alert, and a body that cannot be read as LoginResponse ends in the
                    // general catch with the unknown-error alert instead of a status-specific one.
                    var result = await response.Content.ReadFromJsonAsync<LoginResponse>();
                    if (result == null) return false;

                    bool success = await StatusCheck(response);
                    if (!success)
                    {
                        return false;
                    }
                    // Reached only after a 2xx status, so a rejected login never overwrites stored
                    // credentials.
                    await SecureStorage.SetAsync("access_token", result.AccessToken);
                    await SecureStorage.SetAsync("fullname", result.FullName);
                    await SecureStorage.SetAsync("role", result.Role);

                    return true;
                }
            }
            catch (HttpRequestException)
            {
                await Shell.Current.DisplayAlert("خطا", "ارتباط با سرور برقرار نشد", "باشه");
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
                await Shell.Current.DisplayAlert("خطا", "خطای نامشخص", "باشه");
                return false;
            }
        }

        /// <summary>
        /// Maps 401, 403 and 422 to their own alerts and any other non-2xx code to a generic one.
        /// For example, 404 falls past the switch and then fails IsSuccessStatusCode. Returns true
        /// only for 2xx.
        /// </summary>
        private async Task<bool> StatusCheck(HttpResponseMessage response)
        {
            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.Unauthorized:
                    await Shell.Current.DisplayAlert("خطا", "ایمیل یا رمز عبور اشتباه است", "باشه");
                    return false;

                case System.Net.HttpStatusCode.Forbidden:
                    await Shell.Current.DisplayAlert("خطا", "حساب کاربری شما مسدود شده است", "باشه");
                    return false;

                case System.Net.HttpStatusCode.UnprocessableEntity:
                    await Shell.Current.DisplayAlert("خطا", "فرمت اطلاعات وارد شده صحیح نیست", "باشه");
                    return false;
            }
            if (!response.IsSuccessStatusCode)
            {
                await Shell.Current.DisplayAlert("خطا", "خطای نامشخص", "باشه");
                return false;
            }
            return true;
        }
    }
}
