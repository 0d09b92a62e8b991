using Xunit;

namespace RALMEBEX.App.Tests;

public class AdminTests : AppTest
{
    void OpenAdmin()
    {
        ApiServer.AddUser("سارا", "sara@x.io", "secret1");
        LogIn();
        Tap("GoToAdminCommand");
    }

    // The admin page lists the users with their roles.
    [Fact]
    public void ListsTheUsers()
    {
        OpenAdmin();
        Line("مدیر سامانه admin@ralmebex.local admin");
        Line("سارا sara@x.io user");
    }

    // A ban, a role change and a confirmed delete each change the list; a delete not confirmed does not.
    [Theory]
    [InlineData("بن کردن کاربر", null, "sara@x.io user مسدود")]
    [InlineData("تغییر نقش به تریدر", null, "sara@x.io trader")]
    [InlineData("حذف کاربر", "بله، حذف کن", null)]
    [InlineData("حذف کاربر", "انصراف", "sara@x.io user")]
    public void AChangeShowsInTheList(string option, string? confirm, string? after)
    {
        OpenAdmin();
        Tap("sara@x.io");
        Answer(option);
        if (confirm != null) Answer(confirm);
        if (after != null) Assert.Contains(after + "\n", Screen);
        else Assert.DoesNotContain("sara@x.io", Screen);
    }
}
