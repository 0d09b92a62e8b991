using System.Globalization;
using Xunit;

namespace RALMEBEX.App.Tests;

public class SignalCardTests : AppTest
{
    // A signal goes after confirming, and the list reloads.
    [Fact]
    public void DeletesAfterConfirming()
    {
        ApiServer.AddSignal("BTCUSDT", 110);
        LogIn();
        Phone.Tab(2);
        Tap("DeleteSignalCommand");
        Assert.Equal("آیا از حذف این سیگنال مطمئنی؟", Answer("بله"));
        Line("هنوز سیگنالی ثبت نشده است");
    }

    // A card's time turns from relative to the Persian-calendar date and back, on signals and analyses.
    [Theory]
    [InlineData(2, "/signals/")]
    [InlineData(3, "/analyses/")]
    public void TogglesTheTime(int tab, string path)
    {
        var admin = ApiServer.Token(ApiServer.AdminEmail, ApiServer.AdminPassword);
        ApiServer.AddSignal("BTCUSDT", 110);
        ApiServer.Send(HttpMethod.Post, "/analyses/", admin, new { image_url = "/uploads/a.png" });
        var at = ApiServer.Send(HttpMethod.Get, path, admin)![0]!["created_at"]!.GetValue<DateTime>();
        var pc = new PersianCalendar();
        var date = $"{pc.GetYear(at)}/{pc.GetMonth(at):D2}/{pc.GetDayOfMonth(at):D2} - {at:HH:mm}";
        LogIn();
        Phone.Tab(tab);
        Tap("ToggleTimeCommand");
        Line($"[tap ToggleTimeCommand] {date}");
        Tap("ToggleTimeCommand");
        Line("[tap ToggleTimeCommand] لحظاتی پیش");
    }

    // An ai or bot signal's badge shows, then hides, its explanation; a manual signal has no badge.
    [Theory]
    [InlineData("ai", "این سیگنال توسط هوش مصنوعی صادر شده است")]
    [InlineData("bot", "این سیگنال توسط ربات صادر شده است")]
    public void SourceBadgeTogglesItsExplanation(string source, string text)
    {
        ApiServer.AddSignal("MANUAL", 110);
        ApiServer.AddSignal("BTCUSDT", 110, source: source);
        LogIn();
        Phone.Tab(2);
        Assert.Single(Phone.Screen().Split('\n'), l => l.Contains("ToggleSourceTooltipCommand"));
        Assert.Equal(0, Phone.Find(text));
        Tap("ToggleSourceTooltipCommand");
        Line(text);
        Tap("ToggleSourceTooltipCommand");
        Assert.Equal(0, Phone.Find(text));
    }
}
