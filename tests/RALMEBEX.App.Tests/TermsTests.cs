using Xunit;

namespace RALMEBEX.App.Tests;

public class TermsTests : AppTest
{
    // The register screen's link opens the terms; the cross, the backdrop and the button close them.
    [Theory]
    [InlineData("[tap CloseButton_Tapped]")]
    [InlineData("Backdrop_Tapped")]
    [InlineData("متوجه شدم")]
    public void TheTermsOpenAndClose(string close)
    {
        Tap("Register_Tapped");
        Tap("قوانین و مقررات");
        Line("مسئولیت معاملات");
        Tap(close);
        Assert.DoesNotContain("مسئولیت معاملات", Screen);
    }
}
