/*
 * Builds the signal card in code: a rounded border holding a header (symbol and type badge), a
 * divider and three columns for entry, take-profit and stop-loss. Text comes from bindings by
 * property name to the card's binding context. Colours and converters are fetched once, at build
 * time, through FindResource, which tries the root page's resources before the application's and
 * throws when neither has the key. So every key used here must be registered before
 * LoadDataTemplate runs.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace RALMEBEX.App.MVVM.Views
{
    public partial class HomePage : ContentPage
    {
        private sealed partial class SignalTemplateLoader
        {
            /// <summary>
            /// Needs six keys reachable through FindResource: PrimaryColor, DangerColor,
            /// SignalTypeToBadgeBg, SignalTypeToBadgeText, SignalTypeToTextColor and
            /// EntryPriceConverter.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The bottom-only margin spaces stacked cards 10 apart.
                var card = new Border
                {
                    Padding = new Thickness(12),
                    BackgroundColor = Colors.White,
                    Stroke = new SolidColorBrush(Color.FromArgb("#ECECEC")),
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20) },
                    Margin = new Thickness(0, 0, 0, 10)
                };

                var content = new VerticalStackLayout { Spacing = 11 };

                // The Auto column gives the badge its natural width on the far side; the Star
                // column gives the symbol whatever width is left.
                var header = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto))
                };

                var symbolLabel = new Label
                {
                    FontFamily = "Bold",
                    FontSize = 18,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                symbolLabel.SetBinding(Label.TextProperty, new Binding("Symbol"));
                // SetValue stores the colour found now, so a later replacement of the PrimaryColor
                // resource does not reach cards already built.
                symbolLabel.SetValue(Label.TextColorProperty, FindResource("PrimaryColor"));
                header.Children.Add(symbolLabel);

                var badge = new Border
                {
                    Padding = new Thickness(10, 4)
                };
                // Column 1 is the Auto column; without this the badge would share column 0 and
                // overlap the symbol.
                Grid.SetColumn(badge, 1);
                // Each FindResource result is cast to IValueConverter, so a resource of another
                // type under these keys throws InvalidCastException while the card is built.
                badge.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("SignalType", converter: (IValueConverter)FindResource("SignalTypeToBadgeBg")));
                // No outline is drawn, so only the bound background and the rounded shape mark the
                // badge.
                badge.StrokeThickness = 0;
                badge.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) };

                var badgeLabel = new Label
                {
                    FontFamily = "Regular",
                    FontSize = 14
                };
                badgeLabel.SetBinding(Label.TextProperty,
                    new Binding("SignalType", converter: (IValueConverter)FindResource("SignalTypeToBadgeText")));
                badgeLabel.SetBinding(Label.TextColorProperty,
                    new Binding("SignalType", converter: (IValueConverter)FindResource("SignalTypeToTextColor")));
                badge.Content = badgeLabel;
                header.Children.Add(badge);
                content.Children.Add(header);

                var divider = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.FromArgb("#ECECEC")
                };
                content.Children.Add(divider);

                // Three equal Star columns split the width evenly; the entry column stays in the
                // default column 0, and the others are placed by Grid.SetColumn.
                var values = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star))
                };

                var entryColumn = new VerticalStackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 2
                };
                entryColumn.Children.Add(new Label
                {
                    FontFamily = "Regular",
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "نقطه ورود",
                    TextColor = Color.FromArgb("#8A8A8A")
                });
                var entryLabel = new Label
                {
                    FontFamily = "Bold",
                    FontSize = 18,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Only the entry value goes through a converter; TakeProfit and StopLoss are bound
                // without one, so they show in their default string form.
                entryLabel.SetBinding(Label.TextProperty,
                    new Binding("EntryPrice", converter: (IValueConverter)FindResource("EntryPriceConverter")));
                entryLabel.SetValue(Label.TextColorProperty, FindResource("PrimaryColor"));
                entryColumn.Children.Add(entryLabel);
                values.Children.Add(entryColumn);

                var takeProfitColumn = new VerticalStackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 2
                };
                Grid.SetColumn(takeProfitColumn, 1);
                takeProfitColumn.Children.Add(new Label
                {
                    FontFamily = "Regular",
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "حد سود (TP)",
                    TextColor = Color.FromArgb("#8A8A8A")
                });
                var takeProfitLabel = new Label
                {
                    FontFamily = "Bold",
                    FontSize = 18,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Binds TakeProfit alone, so the card shows a single target value.
                takeProfitLabel.SetBinding(Label.TextProperty, new Binding("TakeProfit"));
                // A fixed colour set directly, unlike the entry and stop-loss values, which take
                // theirs from resources.
                takeProfitLabel.TextColor = Color.FromArgb("#4A9D3B");
                takeProfitColumn.Children.Add(takeProfitLabel);
                values.Children.Add(takeProfitColumn);

                var stopLossColumn = new VerticalStackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 2
                };
                Grid.SetColumn(stopLossColumn, 2);
                stopLossColumn.Children.Add(new Label
                {
                    FontFamily = "Regular",
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "حد ضرر (SL)",
                    TextColor = Color.FromArgb("#8A8A8A")
                });
                var stopLossLabel = new Label
                {
                    FontFamily = "Bold",
                    FontSize = 18,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                stopLossLabel.SetBinding(Label.TextProperty, new Binding("StopLoss"));
                stopLossLabel.SetValue(Label.TextColorProperty, FindResource("DangerColor"));
                stopLossColumn.Children.Add(stopLossLabel);
                values.Children.Add(stopLossColumn);

                content.Children.Add(values);
                // Each call builds a separate card, so no two items share one view.
                card.Content = content;
                return card;
            }

            /// <summary>
            /// Tries root only if it is a VisualElement, then Application.Current, and throws when
            /// neither holds the key.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                // Tried first, so a page-level key hides an application-level one of the same
                // name.
                if (root is VisualElement element && element.Resources.TryGetValue(key, out value))
                    return value;
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // The failure surfaces while the card is being built, not when the page's XAML
                // loads.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
