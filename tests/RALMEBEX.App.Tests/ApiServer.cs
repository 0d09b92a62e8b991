using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json.Nodes;

namespace RALMEBEX.App.Tests;

/// <summary>
/// The server stand-in (stubs/Api) on a free port of 127.0.0.1, which both of the app's settings
/// point at before the app first reads them. Restarted for each test, so each starts with the
/// admin account alone. Also calls it directly, to lay out what a test needs before the app runs.
/// </summary>
public static class ApiServer
{
    public const string AdminEmail = "admin@ralmebex.local", AdminPassword = "admin123";
    static readonly HttpClient Http = new();
    static readonly string Url;
    static Process? server;

    static ApiServer()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        Environment.SetEnvironmentVariable("RALMEBEX_API_URL", Url);
        Environment.SetEnvironmentVariable("RALMEBEX_MARKET_URL", Url);
        Http.BaseAddress = new Uri(Url);
        AppDomain.CurrentDomain.ProcessExit += (_, _) => server?.Kill(true);
    }

    public static void Restart()
    {
        server?.Kill(true);
        server?.WaitForExit();
        var bin = new DirectoryInfo(AppContext.BaseDirectory); // tests/<project>/bin/<configuration>/<framework>
        var root = bin.Parent!.Parent!.Parent!.Parent!.Parent!.FullName;
        var api = Path.Combine(root, "stubs", "Api");
        server = Process.Start(new ProcessStartInfo("dotnet",
            [Path.Combine(api, "bin", bin.Parent.Name, bin.Name, "Api.dll"), "--urls", Url, "--contentRoot", api])
        { RedirectStandardOutput = true });
        for (var tries = 0; ; tries++)
        {
            try
            {
                if (Http.GetAsync("/market/stats?srcCurrency=usdt").Result.IsSuccessStatusCode) return;
            }
            catch (AggregateException) when (tries < 100) { }
            Thread.Sleep(100);
        }
    }

    public static string Token(string email, string password) =>
        Send(HttpMethod.Post, "/login", null, new { email, password })!["access_token"]!.ToString();

    public static void Register(string fullName, string email, string password) =>
        Send(HttpMethod.Post, "/register", null, new { full_name = fullName, email, password, referral_code = "RALMEBEX" });

    // A new account with the given role, made by the admin; its id.
    public static int AddUser(string fullName, string email, string password, string role = "user")
    {
        Register(fullName, email, password);
        var admin = Token(AdminEmail, AdminPassword);
        var id = (int)Send(HttpMethod.Get, "/users/", admin)!.AsArray().Last()!["id"]!;
        if (role != "user") Send(HttpMethod.Put, $"/users/{id}/manage", admin, new { role });
        return id;
    }

    public static JsonNode? Send(HttpMethod method, string path, string? token, object? body = null)
    {
        var request = new HttpRequestMessage(method, path) { Content = body == null ? null : JsonContent.Create(body) };
        if (token != null) request.Headers.Authorization = new("Bearer", token);
        var response = Http.Send(request);
        var text = response.Content.ReadAsStringAsync().Result;
        if (!response.IsSuccessStatusCode) throw new HttpRequestException($"{method} {path}: {(int)response.StatusCode} {text}");
        return text.Length == 0 ? null : JsonNode.Parse(text);
    }

    // A signal made by the admin, as a trader's app or a signal bot sends it; its id.
    public static int AddSignal(string symbol, float takeProfit, float? takeProfit2 = null, float? takeProfit3 = null,
        string status = "WAITING", string source = "manual")
    {
        var admin = Token(AdminEmail, AdminPassword);
        var id = (int)Send(HttpMethod.Post, "/signals/", admin, new
        {
            symbol, signal_type = "BUY", entry_price = "100", stop_loss = 90f,
            take_profit = takeProfit, take_profit_2 = takeProfit2, take_profit_3 = takeProfit3, source
        })!["id"]!;
        if (status != "WAITING") Send(HttpMethod.Put, $"/signals/{id}/status", admin, new { status });
        return id;
    }
}
