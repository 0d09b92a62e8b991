/*
 * Login screen bound to a new LoginViewModel; tapping register pushes a fresh RegisterPage onto
 * the navigation stack.
 */
using RALMEBEX.App.MVVM.ViewModels;

namespace RALMEBEX.App.MVVM.Views;

public partial class LoginPage : ContentPage
{
    public LoginPage()
    {
        InitializeComponent();
        BindingContext = new LoginViewModel();
    }

    private async void Register_Tapped(object sender, TappedEventArgs e)
    {
        await Navigation.PushAsync(new RegisterPage());
    }
}
