/*
 * Builds the home page's item views in code: the signal card is handed to a SignalTemplateLoader
 * made per call with the page as its resource root, and the ticker card is assembled here. Each
 * call returns a new view whose labels bind by property name to whatever item becomes its binding
 * context.
 */
using Microsoft.Maui.Controls.Shapes;
using RALMEBEX.App.Converters;

namespace RALMEBEX.App.MVVM.Views
{
    public partial class HomePage : ContentPage
    {
        // The latest signals' card, built by SignalTemplateLoader.
        private object CreateSignalItem() => new SignalTemplateLoader(this).LoadDataTemplate();

        // A market ticker: name, price with its unit, and the day change in green or red.
        private object CreateTickerItem()
        {
            // Looked up in the page's own Resources only, not the application's, unlike
            // FindResource in SignalTemplateLoader; the cast fails if the key holds something
            // other than a Color.
            var primaryColor = (Color)Resources["PrimaryColor"];
            var row = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.Fill, Spacing = 10 };

            var symbolLabel = new Label { FontFamily = "Bold", FontSize = 16, HorizontalOptions = LayoutOptions.Start, TextColor = primaryColor };
            symbolLabel.SetBinding(Label.TextProperty, new Binding("Symbol"));
            row.Children.Add(symbolLabel);

            var priceLabel = new Label { FontFamily = "Regular", FontSize = 16, HorizontalOptions = LayoutOptions.Center, TextColor = primaryColor };
            // Price and Unit are joined with one space; for example, Price "100" and Unit "USDT"
            // show as "100 USDT".
            priceLabel.SetBinding(Label.TextProperty, new MultiBinding
            {
                Bindings = { new Binding("Price"), new Binding("Unit") },
                StringFormat = "{0} {1}"
            });
            row.Children.Add(priceLabel);

            // Kept left-to-right even where the page flows right-to-left, so a sign such as "-2.5"
            // stays in front of its number.
            var changeLabel = new Label { FontFamily = "Regular", FontSize = 16, HorizontalOptions = LayoutOptions.End, FlowDirection = FlowDirection.LeftToRight };
            changeLabel.SetBinding(Label.TextProperty, new Binding("Change"));
            // True takes the colour before the bar and false the one after it, as
            // BoolToColorConverter splits the parameter on "|".
            changeLabel.SetBinding(Label.TextColorProperty, new Binding("IsPositive",
                converter: (IValueConverter)Resources["BoolToColorConverter"], converterParameter: "#00C853|#D50000"));
            row.Children.Add(changeLabel);

            return new Border
            {
                Padding = new Thickness(10),
                BackgroundColor = Colors.White,
                Stroke = new SolidColorBrush(Color.FromArgb("#EAEAEA")),
                Margin = new Thickness(0, 0, 5, 0),
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15) },
                Content = row
            };
        }

        private sealed partial class SignalTemplateLoader
        {
            // The page whose resources the card looks up first.
            private readonly object root;

            internal SignalTemplateLoader(object root)
            {
                this.root = root;
            }
        }
    }
}
