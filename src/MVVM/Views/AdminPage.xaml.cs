/*
 * Admin screen with its own AdminViewModel; its Appearing handler awaits LoadUsers, so the user
 * list is fetched when the page shows.
 */
using RALMEBEX.App.MVVM.ViewModels;

namespace RALMEBEX.App.MVVM.Views;

public partial class AdminPage : ContentPage
{
    public AdminPage()
    {
        InitializeComponent();
        BindingContext = new AdminViewModel();
    }

    private async void ContentPage_Appearing(object sender, EventArgs e)
    {
        await ((AdminViewModel)BindingContext).LoadUsers();
    }
}
