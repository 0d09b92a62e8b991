using RALMEBEX.App.Resources.Styles;

namespace RALMEBEX.App;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();
        // Merged here, after the colours above exist: AppStyle looks them up.
        Resources.MergedDictionaries.Add(new AppStyle());
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        return new Window(new AppShell());
    }

    public static Task GoToLogin() => Shell.Current.GoToAsync("//login");

    public static Task GoToMainApp() => Shell.Current.GoToAsync("//main");
}
