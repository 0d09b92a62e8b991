using System.Globalization;
using System.Text.RegularExpressions;
using RALMEBEX.App.MVVM.Views;
using Xunit;

namespace RALMEBEX.App.Tests;

public class HomeTests : AppTest
{
    // A plain user's home: greeting, name, badge; the stats of all 4 signals (2 successes), the
    // cards of the latest 3; the prices in USDT or Toman with the day's change.
    [Fact]
    public void ShowsTheUserTheLatestSignalsAndTheMarket()
    {
        ApiServer.AddSignal("OLDUSDT", 110, status: "CLOSED_TP");
        ApiServer.AddSignal("BTCUSDT", 110, status: "TARGET_1");
        ApiServer.AddSignal("ETHUSDT", 110);
        ApiServer.AddSignal("SOLUSDT", 110, status: "CLOSED_SL");
        ApiServer.AddUser("سارا رضایی", "sara@x.io", "secret1");
        LogIn("sara@x.io", "secret1");
        var text = Regex.Replace(Screen, @"(?m)^ *\d+  ", ""); // the lines without their numbers
        Assert.Contains("سلام، وقت بخیر!\nسارا رضایی\n[tap GoToAdminCommand] کاربر عادی", text);
        Assert.Contains("50%\nوین ریت\n2\nموفق\n4\nکل سیگنال\u200Cها", text);
        Assert.Contains("بیت کوین\n110,995 USDT\n-1.32%\nاتریوم\n4,000 USDT\n+2.08%", text);
        Assert.Contains("تتر\n110,500 تومان\n+0.45%", text);
        Assert.Contains("جدیدترین سیگنال\u200Cها\nSOLUSDT", text);
        Line("ETHUSDT");
        Line("BTCUSDT");
        Assert.DoesNotContain("OLDUSDT", text);
    }

    // The market API's numbers have a dot, whatever the phone's language.
    [Fact]
    public void ShowsThePricesOnAPersianPhone()
    {
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("fa-IR");
        try
        {
            LogIn();
            Line("110٬995 USDT");
            Line("110٬500 تومان");
        }
        finally { CultureInfo.DefaultThreadCurrentCulture = null; }
    }

    // The role badge opens the admin page for an admin alone.
    [Theory]
    [InlineData("admin", typeof(AdminPage))]
    [InlineData("trader", typeof(HomePage))]
    public void TheRoleBadgeOpensAdminForAnAdmin(string role, Type page)
    {
        ApiServer.AddUser("سارا", "sara@x.io", "secret1", role);
        LogIn("sara@x.io", "secret1");
        Tap("GoToAdminCommand");
        Assert.IsType(page, Phone.Page);
    }
}
