using RALMEBEX.App.MVVM.ViewModels;
using RALMEBEX.App.MVVM.Views;
using Xunit;

namespace RALMEBEX.App.Tests;

public class AnalysisTests : AppTest
{
    static string Admin => ApiServer.Token(ApiServer.AdminEmail, ApiServer.AdminPassword);

    static void AddAnalysis(string description) =>
        ApiServer.Send(HttpMethod.Post, "/analyses/", Admin, new { image_url = "/uploads/a.png", description });

    void Open(string email = ApiServer.AdminEmail, string password = ApiServer.AdminPassword)
    {
        LogIn(email, password);
        Phone.Tab(3);
    }

    void Describe(string text) => Assert.True(Phone.Type(Line("[editor]"), text));

    // The list loads as its tab appears; a pull shows an analysis added after.
    [Fact]
    public void LoadsAndRefreshes()
    {
        AddAnalysis("طلا صعودی");
        Open();
        Line("طلا صعودی");
        AddAnalysis("نفت نزولی");
        Phone.Refresh();
        Line("نفت نزولی");
    }

    [Fact]
    public void ShowsTheEmptyView()
    {
        Open();
        Line("هنوز تحلیلی ثبت نشده است");
    }

    [Theory]
    [InlineData("user", false)]
    [InlineData("trader", true)]
    [InlineData("admin", true)]
    public void ManageControlsOnlyForStaff(string role, bool shown)
    {
        AddAnalysis("طلا صعودی");
        ApiServer.AddUser("Sara", "sara@mail.local", "secret1", role);
        Open("sara@mail.local", "secret1");
        foreach (var control in new[] { "AddAnalysisCommand", "EditAnalysisCommand", "DeleteAnalysisCommand" })
            Assert.Equal(shown, Phone.Find(control) > 0);
    }

    // The picker cannot run off a phone, so the test puts a picked png where PickImage would
    // (LocalImagePath, set while the app is idle); the upload and the create then run as written.
    [Fact]
    public void AddsAnAnalysis()
    {
        Open();
        Tap("AddAnalysisCommand");
        var png = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.png");
        File.WriteAllBytes(png, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
        ((AddAnalysisViewModel)Phone.Page!.BindingContext).LocalImagePath = png;
        Describe("طلا صعودی");
        Tap("SubmitAnalysisCommand");
        Assert.Equal("تحلیل با موفقیت ثبت شد", Answer("باشه"));
        Assert.IsType<AnalysePage>(Phone.Page);
        Line("طلا صعودی");
        Assert.Matches("^/uploads/.+\\.png$", ApiServer.Send(HttpMethod.Get, "/analyses/", Admin)![0]!["image_url"]!.ToString());
    }

    [Theory]
    [InlineData("SubmitAnalysisCommand", "لطفاً یک تصویر انتخاب کنید")]
    [InlineData("PickImageCommand", "دستگاه شما از انتخاب تصویر پشتیبانی نمی‌کند")]
    public void NoImageShowsItsAlert(string control, string alert)
    {
        Open();
        Tap("AddAnalysisCommand");
        Tap(control);
        Assert.Equal(alert, Answer("باشه"));
        Assert.IsType<AddAnalysisPage>(Phone.Page);
    }

    // The form opens filled in; saving keeps the image and stores the new description.
    [Fact]
    public void EditsAnAnalysis()
    {
        AddAnalysis("طلا صعودی");
        Open();
        Tap("EditAnalysisCommand");
        Line("ویرایش تحلیل");
        Line("[editor] توضیحات تحلیل را وارد کنید...: طلا صعودی");
        Describe("طلا نزولی");
        Tap("ذخیره تغییرات");
        Assert.Equal("تحلیل با موفقیت ویرایش شد", Answer("باشه"));
        Line("طلا نزولی");
        Assert.Equal("/uploads/a.png", ApiServer.Send(HttpMethod.Get, "/analyses/", Admin)![0]!["image_url"]!.ToString());
    }

    // A save the server refuses (the analysis was deleted meanwhile) is not shown as saved.
    [Fact]
    public void ARefusedEditStaysOnTheForm()
    {
        AddAnalysis("طلا صعودی");
        Open();
        Tap("EditAnalysisCommand");
        ApiServer.Send(HttpMethod.Delete, "/analyses/1", Admin);
        Tap("ذخیره تغییرات");
        Assert.Equal("خطای نامشخص", Answer("باشه"));
        Assert.IsType<AddAnalysisPage>(Phone.Page);
    }

    // An analysis goes after confirming, and the list reloads.
    [Fact]
    public void DeletesAfterConfirming()
    {
        AddAnalysis("طلا صعودی");
        Open();
        Tap("DeleteAnalysisCommand");
        Assert.Equal("آیا از حذف این تحلیل مطمئنی؟", Answer("بله"));
        Line("هنوز تحلیلی ثبت نشده است");
    }
}
