/*
 * Checks the signal list tab: it loads when shown, reloads on a pull and shows its empty view with
 * no signals. Only traders and admins see the add, edit, status and delete controls.
 */
using Xunit;

namespace RALMEBEX.App.Tests;

public class SignalListTests : AppTest
{
    // The list loads as its tab appears; a pull shows a signal added after.
    [Fact]
    public void LoadsAndRefreshes()
    {
        ApiServer.AddSignal("BTCUSDT", 110);
        LogIn();
        Phone.Tab(2);
        Line("BTCUSDT");
        // This signal is added after the list loaded, so it can only appear if the pull fetches
        // again.
        ApiServer.AddSignal("ETHUSDT", 110);
        Phone.Refresh();
        Line("ETHUSDT");
    }

    [Fact]
    public void ShowsTheEmptyView()
    {
        LogIn();
        Phone.Tab(2);
        Line("هنوز سیگنالی ثبت نشده است");
    }

    /// <summary>
    /// Find returns 0 when no line holds the text, so each command name must be present exactly
    /// when the role is staff.
    /// </summary>
    [Theory]
    [InlineData("user", false)]
    [InlineData("trader", true)]
    [InlineData("admin", true)]
    public void ManageControlsOnlyForStaff(string role, bool shown)
    {
        ApiServer.AddSignal("BTCUSDT", 110);
        ApiServer.AddUser("Sara", "sara@mail.local", "secret1", role);
        LogIn("sara@mail.local", "secret1");
        Phone.Tab(2);
        foreach (var control in new[] { "AddSignalCommand", "EditSignalCommand", "ChangeStatusCommand", "DeleteSignalCommand" })
            Assert.Equal(shown, Phone.Find(control) > 0);
    }
}
