/*
 * Drives a page that creates or edits a trading signal and sends it to the API as JSON with a
 * bearer token from secure storage. The form binds to currentSignal and IsBuySelected. On submit,
 * ValidateAsync checks the required fields, SignalRequestBody builds the payload, and AddSignal
 * POSTs it while EditSignal PUTs it to the id stored by InitForEdit. StatusCheck converts the
 * response into a bool. On success the submit command notifies EntityCache, shows a confirmation
 * and pops the page.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Text.Json;
using System.Windows.Input;
using PropertyChanged;
using RALMEBEX.App.MVVM.Models;
using RALMEBEX.App.Resources.Config;
using ApiError = RALMEBEX.App.MVVM.Models.ApiError;

namespace RALMEBEX.App.MVVM.ViewModels
{
    public class AddSignalViewModel : INotifyPropertyChanged
    {
        private HttpClient client = new HttpClient();
        string baseUrl = ApiConfig.BaseUrl;
        /// <summary>
        /// Starts as true, so a new signal is sent as BUY unless the sell command runs first.
        /// </summary>
        private bool _isBuySelected = true;
        private bool _isEditMode;
        /// <summary>
        /// Null until InitForEdit stores the item's id, which EditSignal puts into the PUT address.
        /// </summary>
        private int? _editingSignalId;

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Also raises PageTitle and ButtonText, because both are computed from this flag.
        /// </summary>
        public bool IsEditMode
        {
            get => _isEditMode;
            set
            {
                if (_isEditMode != value)
                {
                    _isEditMode = value;
                    OnPropertyChanged(nameof(PageTitle));
                    OnPropertyChanged(nameof(ButtonText));
                    OnPropertyChanged(nameof(IsEditMode));
                }
            }
        }

        public string PageTitle => IsEditMode ? "ویرایش سیگنال" : "ایجاد سیگنال جدید";
        public string ButtonText => IsEditMode ? "ذخیره تغییرات" : "ایجاد سیگنال";


        public bool IsBuySelected
        {
            get => _isBuySelected;
            set
            {
                if (_isBuySelected != value)
                {
                    _isBuySelected = value;
                    OnPropertyChanged(nameof(IsBuySelected));
                }
            }
        }

        /// <summary>
        /// These commands only flip IsBuySelected. The chosen side is read later, when
        /// SignalRequestBody builds the payload.
        /// </summary>
        public ICommand BuyCommand { get; set; }
        public ICommand SellCommand { get; set; }
        public ICommand BackCommand { get; }

        public ICommand SubmitSignalCommand { get; set; }

        /// <summary>
        /// Holds the form values. InitForEdit fills this same instance, and validation and
        /// SignalRequestBody read from it.
        /// </summary>
        public Signal currentSignal { get; set; } = new Signal();

        public AddSignalViewModel()
        {
            BuyCommand = new Command(() => IsBuySelected = true);
            SellCommand = new Command(() => IsBuySelected = false);
            BackCommand = new Command(async () => await Shell.Current.Navigation.PopAsync());
            SubmitSignalCommand = new Command(async () =>
            {
                // The mode is read when the button is pressed. Any failure has already been
                // reported inside the chosen method.
                var success = IsEditMode ? await EditSignal() : await AddSignal();

                if (success)
                {
                    // The cache is notified only after a successful create or edit, before the
                    // alert and navigation.
                    EntityCache.NotifyDataChanged();
                    string message = IsEditMode ? "سیگنال با موفقیت ویرایش شد" : "سیگنال با موفقیت ثبت شد";
                    await Shell.Current.DisplayAlert("موفق", message, "باشه");
                    await Shell.Current.Navigation.PopAsync();
                }
            });
        }

        /// <summary>
        /// Copies the item's id and fields into the existing currentSignal rather than replacing
        /// it. The side is set by comparing the uppercased type to "BUY", so "buy" or "Buy" selects
        /// BUY, and any other value, including a null type, selects SELL.
        /// </summary>
        public void InitForEdit(SignalItemViewModel signal)
        {
            IsEditMode = true;
            _editingSignalId = signal.Id;

            currentSignal.Symbol = signal.Symbol;
            currentSignal.EntryPrice = signal.EntryPrice;
            currentSignal.StopLoss = signal.StopLoss;
            currentSignal.TakeProfit = signal.TakeProfit;
            currentSignal.TakeProfit2 = signal.TakeProfit2;
            currentSignal.TakeProfit3 = signal.TakeProfit3;
            IsBuySelected = signal.SignalType?.ToUpper() == "BUY";
        }

        /// <summary>
        /// Returns true only when validation passes and the POST to /signals/ gets a 2xx response.
        /// Every other path returns false after an alert or a redirect to login.
        /// </summary>
        public async Task<bool> AddSignal()
        {
            try
            {
                if (!await ValidateAsync())
                {
                    return false;
                }

                var Url = baseUrl + "/signals/";
                //token
                var token = await SecureStorage.Default.GetAsync("access_token");

                var requestBody = SignalRequestBody();

                var request = new HttpRequestMessage(HttpMethod.Post, Url);
                request.Content = JsonContent.Create(requestBody);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

                using var response = await client.SendAsync(request);
                if (!await StatusCheck(response))
                {
                    return false;
                }
                return true;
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
        /// Follows the same steps as AddSignal but sends a PUT. For example, an editing id of 7
        /// gives baseUrl + "/signals/7".
        /// </summary>
        private async Task<bool> EditSignal()
        {
            try
            {
                if (!await ValidateAsync()) return false;

                var Url = $"{baseUrl}/signals/{_editingSignalId}";
                var token = await SecureStorage.Default.GetAsync("access_token");

                var requestBody = SignalRequestBody();

                var request = new HttpRequestMessage(HttpMethod.Put, Url);
                request.Content = JsonContent.Create(requestBody);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

                using var response = await client.SendAsync(request);
                return await StatusCheck(response);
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
        /// Built fresh for each request, so later form edits are included. The anonymous property
        /// names become the JSON keys, and signal_type is "BUY" or "SELL" depending on
        /// IsBuySelected.
        /// </summary>
        private object SignalRequestBody() => new
        {
            symbol = currentSignal.Symbol,
            signal_type = IsBuySelected ? "BUY" : "SELL",
            entry_price = currentSignal.EntryPrice,
            stop_loss = currentSignal.StopLoss,
            take_profit = currentSignal.TakeProfit,
            take_profit_2 = currentSignal.TakeProfit2,
            take_profit_3 = currentSignal.TakeProfit3
        };

        /// <summary>
        /// Checks the fields in order and stops at the first failure with a single alert. StopLoss
        /// and TakeProfit must be non-null and at least 1, so a value of 0 fails. EntryPrice is
        /// only checked for being non-blank, and TakeProfit2 and TakeProfit3 are not checked at
        /// all.
        /// </summary>
        private async Task<bool> ValidateAsync()
        {
            if (string.IsNullOrWhiteSpace(currentSignal.Symbol))
            {
                await Shell.Current.DisplayAlert("خطا", "نماد را وارد کنید", "باشه");
                return false;
            }

            if (string.IsNullOrWhiteSpace(currentSignal.EntryPrice))
            {
                await Shell.Current.DisplayAlert("خطا", "نقطه ورود را وارد کنید", "باشه");
                return false;
            }

            if (currentSignal.StopLoss == null || currentSignal.StopLoss < 1)
            {
                await Shell.Current.DisplayAlert("خطا", "حد ضرر را وارد کنید", "باشه");
                return false;
            }

            if (currentSignal.TakeProfit == null || currentSignal.TakeProfit < 1)
            {
                await Shell.Current.DisplayAlert("خطا", "حد سود را وارد کنید", "باشه");
                return false;
            }

            return true;
        }

        /// <summary>
        /// A 401 clears the token and goes to login, a 403 or 400 shows a specific alert, and any
        /// other non-2xx code shows a generic one. Only a 2xx code returns true.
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
                    await Shell.Current.DisplayAlert("محدودیت دسترسی", "دسترسی شما به امکانات برنامه محدود شده", "باشه");
                    return false;
                case System.Net.HttpStatusCode.BadRequest:
                    var error = await response.Content.ReadFromJsonAsync<ApiError>();
                    await Shell.Current.DisplayAlert("خطا", error?.Detail ?? "خطای نامشخص", "باشه");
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
