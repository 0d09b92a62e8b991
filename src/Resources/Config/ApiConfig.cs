namespace RALMEBEX.App.Resources.Config;

/// <summary>
/// The servers the app talks to: RALMEBEX_API_URL and RALMEBEX_MARKET_URL, else their own addresses.
/// </summary>
public static class ApiConfig
{
    public static string BaseUrl { get; } =
        Environment.GetEnvironmentVariable("RALMEBEX_API_URL") ?? "http://203.0.113.10:8000";

    public static string MarketUrl { get; } =
        Environment.GetEnvironmentVariable("RALMEBEX_MARKET_URL") ?? "https://apiv2.nobitex.ir";
}
