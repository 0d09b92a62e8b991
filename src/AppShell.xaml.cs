/*
 * Shell that the App opens its window on; InitializeComponent loads its XAML layout.
 */
namespace RALMEBEX.App;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }
}
