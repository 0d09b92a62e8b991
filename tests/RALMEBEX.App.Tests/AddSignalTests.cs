/*
 * Drives the add-signal form as a person would. Each test logs in as the admin, switches to tab 2,
 * opens the form and fills a prefix of the required entries. It then submits and checks the alert
 * and the page left showing.
 */
using RALMEBEX.App.MVVM.Views;
using Xunit;

namespace RALMEBEX.App.Tests;

public class AddSignalTests : AppTest
{
    /// <summary>
    /// The order matters because Take(filled) types only a prefix. With filled = 2 the symbol and
    /// entry price are typed, so the stop loss is the first missing entry and case 2's alert names
    /// it.
    /// </summary>
    static readonly (string Entry, string Value)[] Required =
        [("نماد", "ETHUSDT"), ("قیمت ورود", "2500"), ("حد ضرر", "2600"), ("حد سود ۱", "2400")];

    void OpenForm(int filled)
    {
        LogIn();
        Phone.Tab(2);
        Tap("AddSignalCommand");
        foreach (var (entry, value) in Required.Take(filled)) Type(entry, value);
    }

    // A sell signal with two of its three targets.
    [Fact]
    public void AddsASellSignal()
    {
        OpenForm(4);
        Tap("SellCommand");
        Type("حد سود ۲", "2300");
        Tap("SubmitSignalCommand");
        Assert.Equal("سیگنال با موفقیت ثبت شد", Answer("باشه"));
        Assert.IsType<SignalPage>(Phone.Page);
        Line("ETHUSDT");
        // The two leading spaces and the trailing newline match a whole screen line after its
        // number, not part of a longer line.
        Assert.Contains("  فروش\n", Screen);
        Line("2400 / 2300");
    }

    [Theory]
    [InlineData(0, "نماد را وارد کنید")]
    [InlineData(1, "نقطه ورود را وارد کنید")]
    [InlineData(2, "حد ضرر را وارد کنید")]
    [InlineData(3, "حد سود را وارد کنید")]
    public void EachMissingFieldShowsItsAlert(int filled, string alert)
    {
        OpenForm(filled);
        Tap("SubmitSignalCommand");
        Assert.Equal(alert, Answer("باشه"));
        // Staying on AddSignalPage shows that the submit stopped at the check.
        Assert.IsType<AddSignalPage>(Phone.Page);
    }
}
