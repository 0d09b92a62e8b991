using RALMEBEX.App.MVVM.ViewModels;

namespace RALMEBEX.App.MVVM.Views;

public partial class SignalPage : ContentPage
{
    public SignalPage()
    {
        InitializeComponent();
        BindingContext = new SignalViewModel();
    }

    private async void ContentPage_Appearing(object sender, EventArgs e)
    {
        await (BindingContext as SignalViewModel).InitializeAsync();
    }
}
