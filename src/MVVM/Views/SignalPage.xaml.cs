/*
 * Shows signals through a SignalViewModel, which it initializes when the page appears and reloads
 * on the main thread whenever EntityCache raises DataChanged.
 */
using RALMEBEX.App.MVVM.ViewModels;
using RALMEBEX.App.Resources.Config;

namespace RALMEBEX.App.MVVM.Views;

public partial class SignalPage : ContentPage
{
    public SignalPage()
    {
        InitializeComponent();
        BindingContext = new SignalViewModel();

        EntityCache.DataChanged += OnDataChanged;
    }

    void OnDataChanged()
    {
        // Runs the reload on the UI thread, whichever thread raised the event.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            ((SignalViewModel)BindingContext)?.Reload();
        });
    }

    private async void ContentPage_Appearing(object sender, EventArgs e)
    {
        await (BindingContext as SignalViewModel).InitializeAsync();
    }
}
