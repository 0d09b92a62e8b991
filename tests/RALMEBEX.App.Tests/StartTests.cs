using RALMEBEX.App.MVVM.Views;
using Xunit;

namespace RALMEBEX.App.Tests;

public class StartTests : AppTest
{
    // The app opens on the login screen.
    [Fact]
    public void OpensOnTheLoginScreen()
    {
        Assert.IsType<LoginPage>(Phone.Page);
        Assert.Contains("[button LoginCommand] ورود", Screen);
    }
}
