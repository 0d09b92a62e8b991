/*
 * Opens one signal's status sheet and compares its buttons with the targets the signal has. It
 * then picks the first offered target status and checks the card's badge.
 */
using Xunit;

namespace RALMEBEX.App.Tests;

public class SignalStatusTests : AppTest
{
    // The sheet offers the target statuses the signal's targets allow; the badge follows the choice.
    [Theory]
    [InlineData(null, null, "تارگت")]
    [InlineData(120f, null, "تارگت ۱,فول تارگت")]
    [InlineData(120f, 130f, "تارگت ۱,تارگت ۲,فول تارگت")]
    public void OffersTheStatusesItsTargetsAllow(float? takeProfit2, float? takeProfit3, string targets)
    {
        ApiServer.AddSignal("BTCUSDT", 110, takeProfit2, takeProfit3);
        LogIn();
        Phone.Tab(2);
        Tap("ChangeStatusCommand");
        var offered = targets.Split(',');
        // The target buttons go from one to two to three as the second and third targets are set,
        // with the other statuses fixed around them.
        Assert.Equal(["در انتظار ورود", "فعال", .. offered, "لغو شده", "استاپ", "انصراف"], Phone.Dialog!.Buttons);
        Answer(offered[0]);
        Assert.Contains($"  {offered[0]}\n", Screen);
        // With the sheet closed, no line shows the first fixed status, so the badge has left it.
        Assert.Equal(0, Phone.Find("در انتظار ورود"));
    }
}
