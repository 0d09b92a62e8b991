// Stand-in for the RALMEBEX HTTP API (accounts, bearer tokens, roles, signals, analyses with image
// upload, users) and for the public market-stats API (GET /market/stats, answered from market.json).
// All in memory; uploaded images go to UploadFolder (a relative one lies in the system's temp folder).
// Settings: appsettings.json. JSON fields are snake_case; every error is {"detail": "<Persian text>"}.
// Start: dotnet run --project stubs/Api -- --urls http://127.0.0.1:8000
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Unicode;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower;
    o.SerializerOptions.Encoder = JavaScriptEncoder.Create(UnicodeRanges.All);
});
var app = builder.Build();
var cfg = app.Configuration;
var uploads = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), cfg["UploadFolder"]!)).FullName;
var referrals = cfg.GetSection("ReferralCodes").GetChildren().Select(c => c.Value?.ToUpperInvariant()).ToList();
// Read once at start-up, so the stats served stay fixed for the whole run and later edits to
// market.json are not seen, unlike the public market-stats service, whose figures follow the live
// market.
var market = JsonNode.Parse(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, "market.json")))!;

var users = new List<User>();
var tokens = new Dictionary<string, int>();
var signals = new List<Signal>();
var analyses = new List<Analysis>();
int userSeq = 0;
string[] staff = ["admin", "trader"];
string[] statuses = ["WAITING", "ACTIVE", "TARGET_1", "TARGET_2", "FULL_TARGET", "CANCELLED", "CLOSED_TP", "CLOSED_SL"];
const string BadBody = "فرمت اطلاعات نادرست است", Banned = "حساب کاربری شما مسدود شده است";

User AddUser(string name, string email, string password, string role)
{
    var u = new User { Id = ++userSeq, FullName = name, Email = email.ToLowerInvariant(), Role = role };
    u.Hash = u.Derive(password);
    users.Add(u);
    return u;
}
AddUser(cfg["Admin:FullName"]!, cfg["Admin:Email"]!, cfg["Admin:Password"]!, "admin");

// The caller from "Authorization: Bearer <token>": an error result, or null when allowed.
IResult? Guard(HttpRequest req, out User me, params string[] roles)
{
    var h = req.Headers.Authorization.ToString();
    me = null!;
    if (!h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || !tokens.TryGetValue(h[7..].Trim(), out var id)
        || users.Find(u => u.Id == id) is not { } u)
        return Err(401, "نشست معتبر نیست، دوباره وارد شوید");
    me = u;
    if (u.IsBanned) return Err(403, Banned);
    return roles.Length == 0 || roles.Contains(u.Role) ? null : Err(403, "اجازه این کار را ندارید");
}

IResult? FillSignal(Signal s, JsonObject? b)
{
    if (b is null) return Err(422, BadBody);
    string? symbol = Str(b, "symbol"), type = Str(b, "signal_type")?.ToUpperInvariant(), entry = Str(b, "entry_price"),
        source = Str(b, "source")?.ToLowerInvariant();
    double? stop = Num(b, "stop_loss"), take = Num(b, "take_profit");
    if (symbol is null || entry is null || stop is null || take is null) return Err(400, "نماد، ورود، حد ضرر و حد سود لازم است");
    if (type is not ("BUY" or "SELL")) return Err(400, "نوع سیگنال BUY یا SELL است");
    if (source is not (null or "manual" or "ai" or "bot")) return Err(400, "منبع سیگنال نامعتبر است");
    (s.Symbol, s.SignalType, s.EntryPrice, s.StopLoss, s.TakeProfit1) = (symbol, type, entry, stop.Value, take.Value);
    (s.TakeProfit2, s.TakeProfit3, s.Notes) = (Num(b, "take_profit_2"), Num(b, "take_profit_3"), Str(b, "notes") ?? s.Notes);
    s.Source = source ?? s.Source;
    return null;
}

IResult? FillAnalysis(Analysis a, JsonObject? b)
{
    if (b is null) return Err(422, BadBody);
    if (Str(b, "image_url") is not { } url) return Err(400, "تصویر تحلیل لازم است");
    (a.ImageUrl, a.Description) = (url, Str(b, "description"));
    return null;
}

app.UseExceptionHandler(e => e.Run(ctx => ctx.Response.WriteAsJsonAsync(new { detail = "خطای داخلی سرور" })));
app.UseStatusCodePages(ctx => ctx.HttpContext.Response.WriteAsJsonAsync(new
{
    detail = ctx.HttpContext.Response.StatusCode == 404 ? "مسیر پیدا نشد" : "درخواست نامعتبر است"
}));
var gate = new SemaphoreSlim(1); // one request at a time: the lists need no other locking
app.Use(async (ctx, next) => { await gate.WaitAsync(); try { await next(); } finally { gate.Release(); } });

// POST, PUT {id} and DELETE {id} of signals or analyses, for admins and traders.
void MapItems<T>(string path, List<T> list, string what, Func<T, JsonObject?, IResult?> fill) where T : Item, new()
{
    var seq = 0;
    app.MapPost(path, async (HttpRequest req) =>
    {
        if (Guard(req, out var me, staff) is { } e) return e;
        var item = new T { Id = seq + 1, TraderId = me.Id };
        if (fill(item, await Body(req)) is { } bad) return bad;
        list.Add(item);
        seq++;
        return Results.Ok(item);
    });
    app.MapPut(path + "{id:int}", async (HttpRequest req, int id) =>
    {
        if (Guard(req, out _, staff) is { } e) return e;
        var b = await Body(req);
        return list.Find(x => x.Id == id) is { } item ? fill(item, b) ?? Results.Ok(item) : Err(404, $"{what} پیدا نشد");
    });
    app.MapDelete(path + "{id:int}", (HttpRequest req, int id) => Guard(req, out _, staff)
        ?? (list.RemoveAll(x => x.Id == id) > 0 ? Results.Ok(new { message = $"{what} حذف شد" }) : Err(404, $"{what} پیدا نشد")));
}

app.MapPost("/login", async (HttpRequest req) =>
{
    var b = await Body(req);
    string? email = Str(b, "email")?.ToLowerInvariant(), password = Str(b, "password");
    if (email is null || password is null) return Err(422, "ایمیل و رمز عبور را وارد کنید");
    var u = users.Find(x => x.Email == email);
    if (u is null || !CryptographicOperations.FixedTimeEquals(u.Hash, u.Derive(password)))
        return Err(401, "ایمیل یا رمز عبور اشتباه است");
    if (u.IsBanned) return Err(403, Banned);
    var token = RandomNumberGenerator.GetHexString(48, lowercase: true);
    tokens[token] = u.Id;
    return Results.Ok(new { access_token = token, token_type = "bearer", full_name = u.FullName, role = u.Role });
});

app.MapPost("/register", async (HttpRequest req) =>
{
    if (await Body(req) is not { } b) return Err(422, BadBody);
    string? name = Str(b, "full_name"), email = Str(b, "email"), password = Str(b, "password"), code = Str(b, "referral_code");
    if (name is null || email is null || password is null || code is null) return Err(400, "همه فیلدها را پر کنید");
    if (users.Any(u => u.Email == email.ToLowerInvariant())) return Err(400, "این ایمیل قبلاً ثبت شده است");
    if (password.Length < 6) return Err(400, "رمز عبور باید حداقل ۶ کاراکتر باشد");
    if (!referrals.Contains(code.ToUpperInvariant())) return Err(400, "کد دعوت معتبر نیست");
    return Results.Ok(AddUser(name, email, password, "user"));
});

app.MapGet("/signals/", (HttpRequest req, int? limit) =>
    Guard(req, out _) ?? Results.Ok(signals.OrderByDescending(s => s.Id).Take(limit ?? int.MaxValue)));

MapItems("/signals/", signals, "سیگنال", FillSignal);

app.MapPut("/signals/{id:int}/status", async (HttpRequest req, int id) =>
{
    if (Guard(req, out _, staff) is { } e) return e;
    var status = Str(await Body(req), "status")?.ToUpperInvariant();
    if (signals.Find(s => s.Id == id) is not { } s) return Err(404, "سیگنال پیدا نشد");
    if (status is null || !statuses.Contains(status)) return Err(400, "وضعیت سیگنال نامعتبر است");
    s.Status = status;
    return Results.Ok(s);
});

app.MapGet("/analyses/", (HttpRequest req) => Guard(req, out _) ?? Results.Ok(analyses.OrderByDescending(a => a.Id)));

app.MapPost("/analyses/upload-image", async (HttpRequest req) =>
{
    if (Guard(req, out _, staff) is { } e) return e;
    IFormFile? file = null;
    try { file = req.HasFormContentType ? (await req.ReadFormAsync()).Files["file"] : null; }
    catch (Exception x) when (x is IOException or InvalidDataException) { } // a malformed form: no file
    if (file is null) return Err(400, "فایل تصویر (file) ارسال نشده است");
    var head = new byte[12];
    using (var s = file.OpenReadStream()) await s.ReadAtLeastAsync(head, head.Length, throwOnEndOfStream: false);
    var ext = head switch
    {
        [0x89, 0x50, 0x4E, 0x47, ..] => ".png", // \x89PNG
        [0xFF, 0xD8, 0xFF, ..] => ".jpg",
        [0x52, 0x49, 0x46, 0x46, _, _, _, _, 0x57, 0x45, 0x42, 0x50] => ".webp", // RIFF....WEBP
        _ => null
    };
    if (ext is null) return Err(400, "فقط تصویر png، jpeg یا webp پذیرفته می‌شود");
    var name = $"{Guid.NewGuid():N}{ext}";
    using (var fs = File.Create(Path.Combine(uploads, name))) await file.CopyToAsync(fs);
    return Results.Ok(new { image_url = $"/uploads/{name}" });
});

app.MapGet("/uploads/{name}", (string name) =>
{
    var path = Path.Combine(uploads, Path.GetFileName(name));
    var type = Path.GetExtension(path) switch { ".png" => "image/png", ".webp" => "image/webp", _ => "image/jpeg" };
    return File.Exists(path) ? Results.File(path, type) : Err(404, "تصویر پیدا نشد");
});

MapItems("/analyses/", analyses, "تحلیل", FillAnalysis);

app.MapGet("/users/", (HttpRequest req) => Guard(req, out _, "admin") ?? Results.Ok(users));

app.MapPut("/users/{id:int}/manage", async (HttpRequest req, int id) =>
{
    if (Guard(req, out _, "admin") is { } e) return e;
    if (await Body(req) is not { } b) return Err(422, BadBody);
    if (users.Find(u => u.Id == id) is not { } u) return Err(404, "کاربر پیدا نشد");
    bool? banned = b["is_banned"] is JsonValue v && v.TryGetValue<bool>(out var x) ? x : null;
    var role = Str(b, "role")?.ToLowerInvariant();
    if (banned is null && role is null) return Err(400, "is_banned یا role را بفرستید");
    if (role is not (null or "user" or "trader" or "admin")) return Err(400, "نقش باید user، trader یا admin باشد");
    u.IsBanned = banned ?? u.IsBanned;
    u.Role = role ?? u.Role;
    return Results.Ok(u);
});

app.MapDelete("/users/{id:int}", (HttpRequest req, int id) =>
{
    if (Guard(req, out _, "admin") is { } e) return e;
    if (users.RemoveAll(u => u.Id == id) == 0) return Err(404, "کاربر پیدا نشد");
    foreach (var t in tokens.Where(t => t.Value == id).ToList()) tokens.Remove(t.Key);
    return Results.Ok(new { message = "کاربر حذف شد" });
});

// The market-stats API, without a token: pairs that market.json lacks are left out.
app.MapGet("/market/stats", (string? srcCurrency, string? dstCurrency) =>
{
    if (string.IsNullOrWhiteSpace(srcCurrency))
        return Results.Json(new { status = "failed", detail = "srcCurrency لازم است" }, statusCode: 400);
    var stats = new JsonObject();
    foreach (var src in srcCurrency.ToLowerInvariant().Split(',', StringSplitOptions.TrimEntries))
        if (market[$"{src}-{dstCurrency?.Trim().ToLowerInvariant() ?? "rls"}"] is { } stat) stats[stat.GetPropertyName()] = stat.DeepClone();
    return Results.Ok(new { status = "ok", stats });
});

app.Run();

static IResult Err(int code, string detail) => Results.Json(new { detail }, statusCode: code);

static async Task<JsonObject?> Body(HttpRequest req)
{
    try { return await JsonNode.ParseAsync(req.Body) as JsonObject; }
    catch (JsonException) { return null; }
}

// A non-blank string, trimmed (a number is taken as its text); else null.
static string? Str(JsonObject? b, string key) => b?[key] is not JsonValue v ? null
    : v.GetValueKind() == JsonValueKind.Number ? v.ToJsonString()
    : v.TryGetValue<string>(out var s) && s.Trim() is { Length: > 0 } t ? t : null;

static double? Num(JsonObject b, string key) => b[key] is JsonValue v && (v.TryGetValue<double>(out var d)
    || v.TryGetValue<string>(out var s) && double.TryParse(s, System.Globalization.CultureInfo.InvariantCulture, out d)) ? d : null;

class User
{
    public int Id { get; init; }
    public required string FullName { get; init; }
    public required string Email { get; init; }
    public required string Role { get; set; }
    public bool IsBanned { get; set; }
    public bool IsActive => true;
    public byte[] Hash = [], Salt = RandomNumberGenerator.GetBytes(16); // fields: never serialized
    public byte[] Derive(string password) => Rfc2898DeriveBytes.Pbkdf2(password, Salt, 50_000, HashAlgorithmName.SHA256, 32);
}

class Item
{
    [JsonPropertyOrder(-1)] public int Id { get; init; }
    public int TraderId { get; init; }
    public DateTime CreatedAt { get; init; } = DateTime.UtcNow;
}

class Signal : Item
{
    public string Symbol { get; set; } = "";
    public string SignalType { get; set; } = "BUY";
    public string EntryPrice { get; set; } = "";
    public double StopLoss { get; set; }
    [JsonPropertyName("take_profit_1")] public double TakeProfit1 { get; set; }
    [JsonPropertyName("take_profit_2")] public double? TakeProfit2 { get; set; }
    [JsonPropertyName("take_profit_3")] public double? TakeProfit3 { get; set; }
    public string? Notes { get; set; }
    public string Status { get; set; } = "WAITING";
    public string Source { get; set; } = "manual";
}

class Analysis : Item
{
    public string ImageUrl { get; set; } = "";
    public string? Description { get; set; }
}
