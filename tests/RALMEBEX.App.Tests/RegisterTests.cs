/*
 * Fills the register form reached from the login screen. One test follows the success path, where
 * a snackbar is written to standard output, the app returns to login and the new account can log
 * in. The theory checks that each invalid input gets its own alert while the form stays open.
 */
using RALMEBEX.App.MVVM.Views;
using Xunit;

namespace RALMEBEX.App.Tests;

public class RegisterTests : AppTest
{
    /// <summary>
    /// terms defaults to true, so only a case passing false leaves the unchecked "[ ]" box
    /// untapped.
    /// </summary>
    void Register(string name, string email, string password, string code, bool terms = true)
    {
        Tap("Register_Tapped");
        Type("نام و نام خانوادگی", name);
        Type("ایمیل", email);
        Type("رمز عبور", password);
        Type("کد دعوت", code);
        if (terms) Tap("[ ]");
        Tap("RegisterCommand");
    }

    // A new account: the snackbar, back on the login screen, and it logs in.
    [Fact]
    public void RegistersAndReturnsToLogin()
    {
        Register("سارا", "sara@x.io", "secret1", "RALMEBEX");
        // The snackbar is not a dialog, so the test reads it from the Console writer that AppTest
        // captured, not through Answer.
        Assert.Contains("ثبت نام موفق بود، وارد شوید", Console.ToString());
        Assert.IsType<LoginPage>(Phone.Page);
        LogIn("sara@x.io", "secret1");
        Assert.IsType<HomePage>(Phone.Page);
    }

    // Each check of ValidateAsync, and the server's 400, gives its alert; the form stays.
    [Theory]
    [InlineData("", "sara@x.io", "secret1", "RALMEBEX", true, "نام و نام خانوادگی را وارد کنید")]
    [InlineData("سارا", "sara", "secret1", "RALMEBEX", true, "فرمت ایمیل صحیح نیست")]
    [InlineData("سارا", "sara@x.io", "12345", "RALMEBEX", true, "رمز عبور باید حداقل 6 کاراکتر باشد")]
    [InlineData("سارا", "sara@x.io", "secret1", "", true, "کد دعوت را وارد کنید")]
    [InlineData("سارا", "sara@x.io", "secret1", "RALMEBEX", false, "برای ثبت\u200Cنام باید قوانین را بپذیرید")]
    [InlineData("سارا", ApiServer.AdminEmail, "secret1", "RALMEBEX", true, "این ایمیل قبلاً ثبت شده است")]
    public void AWrongFormShowsItsAlert(string name, string email, string password, string code, bool terms, string alert)
    {
        // The last theory case uses the admin email. The fresh server already holds that account,
        // so every local check passes and the server's refusal gives the alert.
        Register(name, email, password, code, terms);
        Assert.Equal(alert, Answer("باشه"));
        Assert.IsType<RegisterPage>(Phone.Page);
    }
}
