using System;
using Microsoft.Maui.Controls;

namespace RALMEBEX.App.MVVM.Views;

public partial class TermsPopup : ContentView
{
    public TermsPopup()
    {
        InitializeComponent();
    }

    private void Backdrop_Tapped(object sender, TappedEventArgs e)
    {
        // کلیک روی پس‌زمینه → بستن پاپاپ
        Close();
    }

    private void Panel_Tapped(object sender, TappedEventArgs e)
    {
        // جلوگیری از این که کلیک روی کارت، پاپاپ را ببندد
    }

    private void CloseButton_Tapped(object sender, EventArgs e)
    {
        Close();
    }

    private void Close()
    {
        IsVisible = false;
    }

    public void Open()
    {
        IsVisible = true;
    }
}
