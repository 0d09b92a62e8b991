using RALMEBEX.App.MVVM.Views;
using Xunit;

namespace RALMEBEX.App.Tests;

public class EditSignalTests : AppTest
{
    // The card's edit control opens the form filled in; saving stores the change, keeping the rest.
    [Fact]
    public void EditsASignal()
    {
        ApiServer.AddSignal("BTCUSDT", 110, 120);
        LogIn();
        Phone.Tab(2);
        Tap("EditSignalCommand");
        Line("ویرایش سیگنال");
        Line("[entry] قیمت ورود: 100");
        Line("[entry] حد سود ۲ (اختیاری): 120");
        Type("قیمت ورود", "105");
        Tap("ذخیره تغییرات");
        Assert.Equal("سیگنال با موفقیت ویرایش شد", Answer("باشه"));
        Assert.Contains("  105\n", Screen);
        Line("110 / 120");
    }

    // A save the server refuses (the signal was deleted meanwhile) is not shown as saved.
    [Fact]
    public void ARefusedEditStaysOnTheForm()
    {
        var id = ApiServer.AddSignal("BTCUSDT", 110);
        LogIn();
        Phone.Tab(2);
        Tap("EditSignalCommand");
        ApiServer.Send(HttpMethod.Delete, $"/signals/{id}", ApiServer.Token(ApiServer.AdminEmail, ApiServer.AdminPassword));
        Tap("ذخیره تغییرات");
        Assert.Equal("خطای نامشخص", Answer("باشه"));
        Assert.IsType<AddSignalPage>(Phone.Page);
    }
}
