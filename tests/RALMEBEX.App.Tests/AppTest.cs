using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RALMEBEX.App.Tests;

/// <summary>
/// Each test starts the server stand-in afresh and the app on the phone stand-in, on its login
/// screen, and uses it as a person does: by what the screen shows.
/// </summary>
public abstract class AppTest
{
    protected readonly Phone Phone = new() { Out = new StringWriter() };
    // What the app writes to standard output: the snackbars among it.
    protected readonly StringWriter Console = new();

    protected AppTest()
    {
        ApiServer.Restart();
        System.Console.SetOut(Console);
        Phone.Start();
    }

    protected string Screen => Phone.Screen();

    // The number of the first line on the screen that holds text; fails when there is none.
    protected int Line(string text)
    {
        var n = Phone.Find(text);
        Assert.True(n > 0, $"«{text}» is not on the screen:\n{Screen}");
        return n;
    }

    protected void Tap(string text) => Assert.True(Phone.Tap(Line(text)));

    protected void Type(string placeholder, string text) => Assert.True(Phone.Type(Line($"[entry] {placeholder}"), text));

    // The open dialog's message (else its title), answered with the given button.
    protected string Answer(string button)
    {
        var dialog = Phone.Dialog;
        Assert.NotNull(dialog);
        Assert.True(Phone.Answer(button));
        return dialog!.Message ?? dialog.Title!;
    }

    protected void LogIn(string email = ApiServer.AdminEmail, string password = ApiServer.AdminPassword)
    {
        Type("ایمیل", email);
        Type("رمز عبور", password);
        Tap("LoginCommand");
    }
}
