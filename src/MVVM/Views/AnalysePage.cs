/*
 * Page that sets a new AnalysisViewModel as its binding context and awaits that view model's
 * initialization from an async event handler.
 */
namespace RALMEBEX.App.MVVM.Views;

public partial class AnalysePage : ContentPage
{
    public AnalysePage()
    {
        InitializeComponent();
        BindingContext = new ViewModels.AnalysisViewModel();
    }

    private async void ContentPage_Appearing(object sender, EventArgs e)
    {
        // The cast assumes BindingContext is still the view model from the constructor, so any
        // other object throws InvalidCastException.
        await ((ViewModels.AnalysisViewModel)BindingContext).InitializeAsync();
    }
}
