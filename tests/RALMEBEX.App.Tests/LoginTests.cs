using RALMEBEX.App.MVVM.Views;
using Xunit;

namespace RALMEBEX.App.Tests;

public class LoginTests : AppTest
{
    // The admin logs in and lands on the home page, which shows his name.
    [Fact]
    public void LogsInToTheHomePage()
    {
        LogIn();
        Assert.IsType<HomePage>(Phone.Page);
        Line("مدیر سامانه");
    }

    // 401 (wrong password), 403 (banned) and 422 (no password) each give their own alert.
    [Theory]
    [InlineData("wrong1", false, "ایمیل یا رمز عبور اشتباه است")]
    [InlineData("secret1", true, "حساب کاربری شما مسدود شده است")]
    [InlineData("", false, "فرمت اطلاعات وارد شده صحیح نیست")]
    public void ARefusedLoginShowsItsAlert(string password, bool banned, string alert)
    {
        var id = ApiServer.AddUser("سارا", "sara@x.io", "secret1");
        if (banned)
            ApiServer.Send(HttpMethod.Put, $"/users/{id}/manage",
                ApiServer.Token(ApiServer.AdminEmail, ApiServer.AdminPassword), new { is_banned = true });
        LogIn("sara@x.io", password);
        Assert.Equal(alert, Answer("باشه"));
        Assert.IsType<LoginPage>(Phone.Page);
    }
}
