using RALMEBEX.App.MVVM.Views;
using Xunit;

namespace RALMEBEX.App.Tests;

public class SessionTests : AppTest
{
    static string Admin => ApiServer.Token(ApiServer.AdminEmail, ApiServer.AdminPassword);

    // A 401 on a list (the admin deleted the user) returns to login.
    [Fact]
    public void ADeletedUsersListReturnsToLogin()
    {
        var id = ApiServer.AddUser("سارا", "sara@x.io", "secret1");
        LogIn("sara@x.io", "secret1");
        ApiServer.Send(HttpMethod.Delete, $"/users/{id}", Admin);
        Phone.Tab(2);
        Assert.IsType<LoginPage>(Phone.Page);
    }

    // A 403 on adding a signal, after an admin made the trader a plain user, shows the restriction alert.
    [Fact]
    public void ADemotedTraderIsRefusedASignal()
    {
        var id = ApiServer.AddUser("سارا", "sara@x.io", "secret1", "trader");
        LogIn("sara@x.io", "secret1");
        Phone.Tab(2);
        Tap("AddSignalCommand");
        ApiServer.Send(HttpMethod.Put, $"/users/{id}/manage", Admin, new { role = "user" });
        Type("نماد", "BTCUSDT");
        Type("قیمت ورود", "100");
        Type("حد ضرر", "90");
        Type("حد سود ۱", "110");
        Tap("SubmitSignalCommand");
        Assert.Equal("محدودیت دسترسی", Phone.Dialog?.Title);
        Assert.Equal("دسترسی شما به امکانات برنامه محدود شده", Answer("باشه"));
        Assert.IsType<AddSignalPage>(Phone.Page);
    }
}
