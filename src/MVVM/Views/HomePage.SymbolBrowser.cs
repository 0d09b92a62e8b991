using Microsoft.Maui.Controls.Xaml;
using RALMEBEX.App.ViewModels;

namespace RALMEBEX.App.MVVM.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
        }
        #region favorite
        /// <summary>
        /// Toggles the selected symbol's favorite state through the view model, then sets the
        /// button icon to the app resource matching the returned state.
        /// </summary>
        private async void OnFavoriteImageClicked(object sender, EventArgs e)
        {
            if ((BindingContext as HomeViewModel)!.SelectedSymbol is not null)
            {
                HapticFeedback.Default.Perform(HapticFeedbackType.LongPress);
                string Symbol = (BindingContext as HomeViewModel)!.SelectedSymbol.Symbol!;
                var isFavorite = await (BindingContext as HomeViewModel)!.AddRemoveFav(Symbol);
                // The button is looked up by name at run time, so if no ImageButton named
                // FavoriteImage exists, the icon stays as it was.
                if (this.FindByName("FavoriteImage") is ImageButton ImgFavButton)
                {
                    Application.Current!.Resources.TryGetValue(isFavorite ? "FavoriteImage" : "UnFavoriteImage", out var rsc);
                    ImgFavButton.Source = (FontImageSource)rsc;
                }
            }
        }
        #endregion
        #region pagination
        public DateTime LastTap { get; set; } = DateTime.Now;
        private async void TapGestureRecognizer_Button(object sender, TappedEventArgs e)
        {
            LastTap = DateTime.Now;
            // The command parameter is a pipe-separated string read by position: direction,
            // current page, total pages, count; unparsable numbers fall back to 1, 1 and 100.
            string param = (string)((BindableObject)sender).GetValue(Button.CommandParameterProperty);
            string direction = param.Split("|")[0];
            int page = int.TryParse(param.Split("|")[1], out int _first) ? _first : 1;
            int total_pages = int.TryParse(param.Split("|")[2], out int pages) ? pages : 1;
            int count = int.TryParse(param.Split("|")[3], out int cnt) ? cnt : 100;
            // "0" steps back and "1" steps forward, staying within 1 to total_pages; for example
            // "1|3|3|100" returns without paging.
            if (direction == "0" && page - 1 > 0)
            {
                page -= 1;
            }
            else if (direction == "1" && page + 1 <= total_pages)
            {
                page += 1;
            }
            else return;
            // Passes the new page number to the view model's filter command.
            await (BindingContext as HomeViewModel)!.FilterChangedCommand.ExecuteAsync(page);
        }
        #endregion
    }
}
