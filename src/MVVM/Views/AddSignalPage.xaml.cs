using RALMEBEX.App.MVVM.ViewModels;

namespace RALMEBEX.App.MVVM.Views;

public partial class AddSignalPage : ContentPage
{
    public AddSignalPage()
    {
        InitializeComponent();
        // تنظیم خودکار ارتباط ویو با ویومدل اختصاصی
        BindingContext = new AddSignalViewModel();
    }
}
