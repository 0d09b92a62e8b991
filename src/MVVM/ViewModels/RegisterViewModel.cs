/*
 * Registers a new account: RegisterCommand calls Register, which first runs ValidateAsync on the
 * bound currentRegister and only then posts it as JSON to the /register endpoint. StatusCheck
 * turns a 400 response into an alert carrying the server's detail text, and any other non-2xx code
 * into a generic alert. On success the command shows a snackbar and pops this page off the
 * navigation stack. Exceptions do not escape Register; they end as alerts and a false result.
 */
using System.Net.Http.Json;
using System.Windows.Input;
using RALMEBEX.App.MVVM.Models;
using CommunityToolkit.Maui.Core;
using RALMEBEX.App.Helpers;

namespace RALMEBEX.App.MVVM.ViewModels
{
    public class RegisterViewModel
    {
        private readonly HttpClient client = new HttpClient();
        private readonly string baseUrl = RALMEBEX.App.Resources.Config.ApiConfig.BaseUrl;

        public RegisterRequest currentRegister { get; set; }
        public bool TermsAccepted { get; set; }
        public ICommand RegisterCommand { get; set; }
        public RegisterViewModel()
        {
            currentRegister = new RegisterRequest();

            // On success a snackbar is shown for five seconds, then PopAsync returns to the page
            // that pushed this one. On failure nothing happens here, because Register or its
            // helpers have already shown an alert.
            RegisterCommand = new Command(async () =>
            {
                bool success = await Register();
                if (success)
                {
                    var snackbarOptions = new SnackbarOptions
                    {
                        BackgroundColor = Color.FromArgb("#1E1E1E"),
                        TextColor = Colors.White,
                        CornerRadius = 16,
                        ActionButtonTextColor = Colors.White,
                    };
                    await AlertHelper.ShowMessage("ثبت نام موفق بود، وارد شوید",
                        "پیام", 
                        TimeSpan.FromSeconds(5),
                        snackbarOptions);
                    await Shell.Current.Navigation.PopAsync();
                }
            });
        }

        public async Task<bool> Register()
        {
            try
            {
                // Validation runs inside the try, so an exception raised while showing one of its
                // alerts is caught like a request error and ends as the generic alert.
                bool isValid = await ValidateAsync();
                if (!isValid) return false;

                string url = $"{baseUrl}/register";
                using (var response = await client.PostAsJsonAsync(url, currentRegister))
                {
                    bool success = await StatusCheck(response);
                    if (!success)
                    {
                        return false;
                    }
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
        /// Checks fields in a fixed order and stops at the first failure with a single alert, so
        /// the user sees one problem at a time. Example: with a valid name and email and password
        /// "abc12", the presence check passes but the length check fails (5 &lt; 6), and the
        /// referral code and terms are never checked.
        /// </summary>
        private async Task<bool> ValidateAsync()
        {
            if (string.IsNullOrWhiteSpace(currentRegister.FullName))
            {
                await Shell.Current.DisplayAlert("خطا", "نام و نام خانوادگی را وارد کنید", "باشه");
                return false;
            }

            if (string.IsNullOrWhiteSpace(currentRegister.Email))
            {
                await Shell.Current.DisplayAlert("خطا", "ایمیل را وارد کنید", "باشه");
                return false;
            }

            // Runs only after the empty check, so IsValidEmail never receives null or whitespace.
            if (!IsValidEmail(currentRegister.Email))
            {
                await Shell.Current.DisplayAlert("خطا", "فرمت ایمیل صحیح نیست", "باشه");
                return false;
            }

            if (string.IsNullOrWhiteSpace(currentRegister.Password))
            {
                await Shell.Current.DisplayAlert("خطا", "رمز عبور را وارد کنید", "باشه");
                return false;
            }

            if (currentRegister.Password.Length < 6)
            {
                await Shell.Current.DisplayAlert("خطا", "رمز عبور باید حداقل 6 کاراکتر باشد", "باشه");
                return false;
            }
            if (string.IsNullOrWhiteSpace(currentRegister.ReferralCode))
            {
                await Shell.Current.DisplayAlert("خطا", "کد دعوت را وارد کنید", "باشه");
                return false;
            }

            // The flag read here is the one on currentRegister, not the TermsAccepted property
            // declared on this view model.
            if (!currentRegister.TermsAccepted)
            {
                await Shell.Current.DisplayAlert("خطا", "برای ثبت\u200Cنام باید قوانین را بپذیرید", "باشه");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the MailAddress constructor as the parser: any exception it throws means invalid,
        /// and the created object is discarded.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only a 400 body is read, as ApiError. If it deserializes to null or has no Detail, the
        /// generic message is shown instead. Other non-2xx codes get the generic alert, and any 2xx
        /// returns true.
        /// </summary>
        private async Task<bool> StatusCheck(HttpResponseMessage response)
        {
            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                var apiError = await response.Content.ReadFromJsonAsync<ApiError>();
                await Shell.Current.DisplayAlert(
                    "خطا",
                    apiError?.Detail ?? "خطای نامشخص",
                    "باشه"
                );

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
