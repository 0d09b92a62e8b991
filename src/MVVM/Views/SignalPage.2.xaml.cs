using RALMEBEX.App.MVVM.ViewModels;
using RALMEBEX.App.Resources.Config;

namespace RALMEBEX.App.MVVM.Views;

public partial class SignalPage : ContentPage
{
    public SignalPage()
    {
        InitializeComponent();

        EntityCache.DataChanged += OnDataChanged;
    }

    void OnDataChanged()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            ((SignalViewModel)BindingContext)?.Reload();
        });
    }
}
