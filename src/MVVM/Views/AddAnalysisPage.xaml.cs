/*
 * Loads the page's XAML layout, then binds the page to a newly created AddAnalysisViewModel.
 */
using RALMEBEX.App.MVVM.ViewModels;

namespace RALMEBEX.App.MVVM.Views
{
    public partial class AddAnalysisPage : ContentPage
    {
        public AddAnalysisPage()
        {
            InitializeComponent();
            // Each page instance creates its own view model, so pages share no binding state.
            BindingContext = new AddAnalysisViewModel();
        }
    }
}
