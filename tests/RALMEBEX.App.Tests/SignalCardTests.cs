using System.Globalization;
using RALMEBEX.App.MVVM.Models;
using RALMEBEX.App.MVVM.ViewModels;
using Xunit;

namespace RALMEBEX.App.Tests;

public class SignalCardTests
{
    // J13: the card's time toggles between the relative text and the Persian-calendar date.
    [Fact]
    public void ToggleTimeSwitchesBetweenRelativeTextAndPersianDate()
    {
        var createdAt = DateTime.UtcNow.AddHours(-2);
        var card = new SignalItemViewModel(new Signal { CreatedAt = createdAt });
        var page = new SignalViewModel();
        Assert.Equal("2 ساعت پیش", card.TimeDisplay);

        page.ToggleTimeCommand.Execute(card);

        var pc = new PersianCalendar();
        Assert.Equal($"{pc.GetYear(createdAt)}/{pc.GetMonth(createdAt):D2}/{pc.GetDayOfMonth(createdAt):D2} - {createdAt:HH:mm}", card.TimeDisplay);
        page.ToggleTimeCommand.Execute(card);
        Assert.Equal("2 ساعت پیش", card.TimeDisplay);
    }
}
