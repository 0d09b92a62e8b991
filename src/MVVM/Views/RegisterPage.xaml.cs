/*
 * Registration screen with its own RegisterViewModel; a tap on the terms calls Terms.Open.
 */
using RALMEBEX.App.MVVM.ViewModels;

namespace RALMEBEX.App.MVVM.Views;

public partial class RegisterPage : ContentPage
{
    public RegisterPage()
    {
        InitializeComponent();
        BindingContext = new RegisterViewModel();
    }

    private void Terms_Tapped(object sender, TappedEventArgs e)
    {
        Terms.Open();
    }
}
