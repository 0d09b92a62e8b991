/*
 * Backs the home screen. InitializeAsync reads the stored name and role, then loads the signal
 * list, then the market prices, and only then builds the admin navigation command. The signal
 * request sends the stored access token, and its response passes through StatusCheck, which can
 * send the user back to login or show an alert. Market loading first fetches the tether price into
 * two fields, then uses that price to turn each other coin's rial price into a USDT figure, and
 * finally rebuilds Tickers on the main thread. Each property setter raises PropertyChanged only
 * when the value actually differs.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using RALMEBEX.App.MVVM.Models;
using RALMEBEX.App.MVVM.Views;


namespace RALMEBEX.App.MVVM.ViewModels;

public class HomeViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// A single HttpClient instance serves every request this view model makes, both the
    /// authenticated signal call and the unauthenticated market calls.
    /// </summary>
    HttpClient client = new HttpClient();
    string baseUrl = RALMEBEX.App.Resources.Config.ApiConfig.BaseUrl;

    /// <summary>
    /// Tether price in rials and its day change. Only LoadUsdtPriceAsync sets them, after both
    /// values parse. Zero means the price has not loaded, and LoadMarket divides by the price, so
    /// it skips USDT-priced coins while it is zero.
    /// </summary>
    private decimal _usdtPriceRls;
    private decimal _usdtPriceChange;

    // ── Home ──────────────────────────────────────────────────────
    private string _fullName;
    public string FullName
    {
        get => _fullName;
        set
        {
            if (_fullName == value) return;
            _fullName = value;
            OnPropertyChanged(nameof(FullName));
        }
    }

    private string _role;
    /// <summary>
    /// The three badge properties are computed from Role and have no setters of their own, so this
    /// setter raises their change notifications too.
    /// </summary>
    public string Role
    {
        get => _role;
        set
        {
            if (_role == value) return;
            _role = value;
            OnPropertyChanged(nameof(RoleBadgeText));
            OnPropertyChanged(nameof(RoleBadgeTextColor));
            OnPropertyChanged(nameof(RoleBadgeBgColor));
            OnPropertyChanged(nameof(Role));
        }
    }

    private int _totalSignal;
    public int TotalSignal
    {
        get => _totalSignal;
        set
        {
            if (_totalSignal == value) return;
            _totalSignal = value;
            OnPropertyChanged(nameof(TotalSignal));
        }
    }

    private int _successSignal;
    public int SuccessSignal
    {
        get => _successSignal;
        set
        {
            if (_successSignal == value) return;
            _successSignal = value;
            OnPropertyChanged(nameof(SuccessSignal));
        }
    }

    private double _winRate;
    public double WinRate
    {
        get => _winRate;
        set
        {
            if (_winRate == value) return;
            _winRate = value;
            OnPropertyChanged(nameof(WinRate));
        }
    }

    private ICommand _goToAdminCommand;
    public ICommand GoToAdminCommand
    {
        get => _goToAdminCommand;
        set
        {
            if (Equals(_goToAdminCommand, value)) return;
            _goToAdminCommand = value;
            OnPropertyChanged(nameof(GoToAdminCommand));
        }
    }

    private ObservableCollection<Signal> _signals = new();
    public ObservableCollection<Signal> Signals
    {
        get => _signals;
        set
        {
            if (Equals(_signals, value)) return;
            _signals = value;
            OnPropertyChanged(nameof(Signals));
        }
    }

    private ObservableCollection<MarketTicker> _tickers = new();
    public ObservableCollection<MarketTicker> Tickers
    {
        get => _tickers;
        set
        {
            if (Equals(_tickers, value)) return;
            _tickers = value;
            OnPropertyChanged(nameof(Tickers));
        }
    }

    /// <summary>
    /// Badge text and colours switch on the raw role string. Any other value, including null when
    /// no role is stored, falls to the third arm.
    /// </summary>
    public string RoleBadgeText => Role switch
    {
        "admin" => "مدیریت",
        "trader" => "تریدر",
        _ => "کاربر عادی"
    };

    public string RoleBadgeTextColor => Role switch
    {
        "admin" => "#7C3AED",
        "trader" => "#1565C0",
        _ => "#D7771F"
    };

    public string RoleBadgeBgColor => Role switch
    {
        "admin" => "#EDE9FE",
        "trader" => "#DBEAFE",
        _ => "#FFF1DF"
    };

    /// <summary>
    /// The steps run one after another, so GoToAdminCommand stays null until both loads have
    /// finished, and a bound button has no command until then. The false results of failed loads
    /// are ignored here.
    /// </summary>
    public async Task InitializeAsync()
    {
        FullName = await SecureStorage.Default.GetAsync("fullname");
        Role = await SecureStorage.Default.GetAsync("role");
        await LoadSignal();
        await LoadMarket();
        // Role is checked when the command runs, so for a non-admin role the command does nothing
        // instead of being disabled.
        GoToAdminCommand = new Command(async () =>
        {
            if (Role == "admin")
            {
                await Shell.Current.Navigation.PushAsync(new AdminPage());
            }
            return;
        });
    }

    /// <summary>
    /// Returns true only for a success status code. A 401 clears the stored token and navigates to
    /// login, a 403 shows an access-restricted alert, and any other failure shows a generic error
    /// alert. Callers stop processing when this returns false.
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
                await Shell.Current.DisplayAlert(
                    "محدودیت دسترسی",
                    "دسترسی شما به امکانات برنامه محدود شده",
                    "باشه");
                return false;
            default:
                if (response.IsSuccessStatusCode) return true;
                await Shell.Current.DisplayAlert("خطا", "خطای نامشخص", "باشه");
                return false;
        }
    }

    private async Task<bool> LoadSignal()
    {
        try
        {
            string url = baseUrl + "/signals/";

            // The token is read fresh on every call, so a token removed by StatusCheck after a 401
            // is not reused.
            string accessToken = await SecureStorage.Default.GetAsync("access_token");

            var request = new HttpRequestMessage(HttpMethod.Get, url);

            request.Headers.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue(
                    "Bearer",
                    accessToken);

            using var response = await client.SendAsync(request);

            if (!await StatusCheck(response)) return false;

            var data = await
                response
                .Content
                .ReadFromJsonAsync<List<Signal>>();

            if (data != null)
            {
                // Signals holds only the first three items for display, while the counts below use
                // the whole list.
                Signals.Clear();

                foreach (var s in data.Take(3))
                {
                    Signals.Add(s);
                }

                // Example: 10 signals with 4 in a success status give TotalSignal 10,
                // SuccessSignal 4 and WinRate 40.0.
                TotalSignal = data.Count;

                SuccessSignal = data.Count(x =>
                    IsSuccessStatus(x.Status));

                // The zero check avoids dividing by zero on an empty list. The 100.0 literal
                // forces floating-point division, so 1 success out of 3 gives 33.33 rather than 0.
                WinRate = TotalSignal == 0
                    ? 0
                    : SuccessSignal * 100.0 / TotalSignal;

                return true;
            }
            else
            {
                return false;
            }
        }
        catch (HttpRequestException)
        {
            // A network failure shows a connection alert. Any other exception, such as a JSON
            // parse error, is only written to the console. Both paths return false.
            await Shell.Current.DisplayAlert("خطا", "ارتباط با سرور برقرار نشد", "باشه");
            return false;
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error: " + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Returns false when the stats response is missing, has a null Stats map, or has a status
    /// other than "ok". Otherwise it builds the complete ticker list first and swaps it into
    /// Tickers with a single main-thread call.
    /// </summary>
    private async Task<bool> LoadMarket()
    {
        try
        {
            // ابتدا قیمت تتر را بگیر
            await LoadUsdtPriceAsync();

            // قیمت‌های ارز دیجیتال
            string statsUrl = $"{RALMEBEX.App.Resources.Config.ApiConfig.MarketUrl}/market/stats?srcCurrency=btc,eth,gram,sol,xaut&dstCurrency=rls";
            var response = await client.GetFromJsonAsync<NoubitexResponse>(statsUrl);

            if (response?.Status != "ok" || response.Stats == null)
                return false;

            var result = new List<MarketTicker>();
            // Keys in this set are shown in toman (rials divided by 10) with a toman unit; all
            // other keys are shown in USDT.
            var tomanSymbols = new HashSet<string> { "usdt-rls" };

            var coinMap = new Dictionary<string, string>
            {
                { "btc-rls", "بیت کوین" },
                { "eth-rls", "اتریوم" },
                { "gram-rls", "گرام" },
                { "sol-rls", "سولانا" },
                { "xaut-rls", "انس طلا" }
            };

            // An entry is skipped on its own when its key is absent or when its latest price or
            // day change fails to parse with invariant culture. One bad coin does not drop the
            // others.
            foreach (var (key, displayName) in coinMap)
            {
                if (!response.Stats.TryGetValue(key, out var stat)) continue;
                if (!decimal.TryParse(stat.Latest, NumberStyles.Number, CultureInfo.InvariantCulture, out var latestRls)) continue;
                if (!decimal.TryParse(stat.DayChange, NumberStyles.Number, CultureInfo.InvariantCulture, out var dayChange)) continue;

                string priceStr;
                string unit;

                if (tomanSymbols.Contains(key))
                {
                    // تبدیل از ریال به تومان (تقسیم بر 10)
                    var toman = latestRls / 10;
                    priceStr = FormatToman(toman);
                    unit = "تومان";
                }
                else
                {
                    if (_usdtPriceRls == 0) continue; // قیمت تتر هنوز لود نشده

                    // محاسبه قیمت به دلار: قیمت_ریال / قیمت_تتر_ریال
                    var usdt = latestRls / _usdtPriceRls;
                    // Example: a coin at 5,000,000,000 rials with tether at 1,000,000 rials gives
                    // 5,000 USDT, which FormatUsdt shows as a whole number with group separators.
                    priceStr = FormatUsdt(usdt);
                    unit = "USDT";
                }

                // Zero and positive changes get an explicit plus sign and two decimals. For
                // example, 1.234 becomes "+1.23%" and -0.5 becomes "-0.50%".
                result.Add(new MarketTicker
                {
                    Symbol = displayName,
                    Price = priceStr,
                    Change = $"{(dayChange >= 0 ? "+" : "")}{dayChange:F2}%",
                    IsPositive = dayChange >= 0,
                    Unit = unit
                });
            }

            // اضافه کردن تتر برای نمایش
            if (_usdtPriceRls > 0)
            {
                // The tether row is added last, only when its price loaded, converted from rials
                // to toman by dividing by 10.
                var usdtToman = _usdtPriceRls / 10;
                result.Add(new MarketTicker
                {
                    Symbol = "تتر",
                    Price = FormatToman(usdtToman),
                    Change = $"{(_usdtPriceChange >= 0 ? "+" : "")}{_usdtPriceChange:F2}%",
                    IsPositive = _usdtPriceChange >= 0,
                    Unit = "تومان"
                });
            }

            // آپدیت UI
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // This update is queued rather than awaited, so it may run after LoadMarket has
                // already returned true.
                Tickers.Clear();
                foreach (var item in result)
                    Tickers.Add(item);
            });

            return true;
        }
        catch (HttpRequestException)
        {
            await Shell.Current.DisplayAlert("خطا", "ارتباط با سرور برقرار نشد", "باشه");
            return false;
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error: " + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Failures are handled inside this method: on an error or a parse failure, the two tether
    /// fields keep their previous values, which are zero on the first load. LoadMarket then skips
    /// every USDT-priced coin and the tether row.
    /// </summary>
    private async Task LoadUsdtPriceAsync()
    {
        try
        {
            // دریافت قیمت تتر به ریال
            string url = $"{RALMEBEX.App.Resources.Config.ApiConfig.MarketUrl}/market/stats?srcCurrency=usdt&dstCurrency=rls";
            var response = await client.GetFromJsonAsync<NoubitexResponse>(url);

            if (response?.Stats != null && response.Stats.TryGetValue("usdt-rls", out var stat))
            {
                if (decimal.TryParse(stat.Latest, NumberStyles.Number, CultureInfo.InvariantCulture, out var latest) &&
                    decimal.TryParse(stat.DayChange, NumberStyles.Number, CultureInfo.InvariantCulture, out var change))
                {
                    _usdtPriceRls = latest;     // قیمت تتر به ریال
                    _usdtPriceChange = change;
                }
            }
        }
        catch (HttpRequestException)
        {
            await Shell.Current.DisplayAlert("خطا", "ارتباط با سرور برقرار نشد", "باشه");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"USDT Price Error: {ex.Message}");
        }
    }

    // فرمت قیمت به تومان
    private string FormatToman(decimal toman)
    {
        // From one million the value is shown in millions with two decimals, so 1,234,567 gives
        // "1.23M". From one thousand it is a whole number with group separators. Below that it has
        // two decimals.
        if (toman >= 1_000_000)
            return $"{toman / 1_000_000:F2}M";
        if (toman >= 1_000)
            return $"{toman:N0}";
        return $"{toman:F2}";
    }

    // فرمت قیمت به دلار
    private string FormatUsdt(decimal usdt)
    {
        // Values of a thousand or more drop their decimals, values from 1 get two decimals, and
        // values under 1 get four, so 0.01234 shows as "0.0123".
        if (usdt >= 1_000)
            return $"{usdt:N0}";
        if (usdt >= 1)
            return $"{usdt:F2}";
        return $"{usdt:F4}";
    }

    /// <summary>
    /// A status counts toward SuccessSignal only on an exact, case-sensitive match with one of
    /// these four strings. Any other status, including null, counts as unsuccessful.
    /// </summary>
    private bool IsSuccessStatus(string status)
    {
        return
            status == "CLOSED_TP" ||
            status == "TARGET_1" ||
            status == "TARGET_2" ||
            status == "FULL_TARGET";
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
