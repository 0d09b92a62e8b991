using Xunit;

namespace RALMEBEX.App.Tests;

public class EditSignalTests : AppTest
{
    // J10: the card's edit control opens the form filled in; saving stores the change, keeping the rest.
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
}
