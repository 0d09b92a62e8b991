/*
 * Builds the right-to-left home screen in code and binds it to a HomeViewModel, which reloads its
 * data each time the page appears.
 */
using Microsoft.Maui.Controls.Shapes;
using RALMEBEX.App.Converters;
using RALMEBEX.App.Helpers;
using RALMEBEX.App.MVVM.ViewModels;

namespace RALMEBEX.App.MVVM.Views
{
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
            BindingContext = new HomeViewModel();
        }

        private void InitializeComponent()
        {
            var primaryColor = Color.FromArgb("#082F63");
            var accentColor = Color.FromArgb("#C8102E");
            var successColor = Color.FromArgb("#38B44A");
            var dangerColor = Color.FromArgb("#B52235");
            var goldColor = Color.FromArgb("#F59E0B");
            var goldBgColor = Color.FromArgb("#FEF3C7");
            var blueColor = Color.FromArgb("#3B82F6");
            var blueBgColor = Color.FromArgb("#DBEAFE");
            var purpleColor = Color.FromArgb("#8B5CF6");
            var purpleBgColor = Color.FromArgb("#F0DDF6");

            Title = "HomePage";
            BackgroundColor = Color.FromArgb("#F3F3F3");
            FlowDirection = FlowDirection.RightToLeft;
            Appearing += ContentPage_Appearing;

            Resources.Add("SignalTypeToBadgeText", new SignalTypeToBadgeTextConverter());
            Resources.Add("SignalTypeToBadgeBg", new SignalTypeToBadgeBgConverter());
            Resources.Add("SignalTypeToTextColor", new SignalTypeToTextColorConverter());
            Resources.Add("BoolToColorConverter", new BoolToColorConverter());
            Resources.Add("EntryPriceConverter", new EntryPriceConverter());
            Resources.Add("PrimaryColor", primaryColor);
            Resources.Add("AccentColor", accentColor);
            Resources.Add("SuccessColor", successColor);
            Resources.Add("DangerColor", dangerColor);
            Resources.Add("GoldColor", goldColor);
            Resources.Add("GoldBgColor", goldBgColor);
            Resources.Add("BlueColor", blueColor);
            Resources.Add("BlueBgColor", blueBgColor);
            Resources.Add("PurpleColor", purpleColor);
            Resources.Add("PurpleBgColor", purpleBgColor);

            var rootGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star))
            };

            // Header
            var header = new Border
            {
                MinimumHeightRequest = 80,
                BackgroundColor = Colors.White,
                StrokeThickness = 0,
                Content = new Label
                {
                    FontFamily = "Bold",
                    FontSize = 24,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    Text = "RALMEBEX ENTERPRISE",
                    TextColor = primaryColor
                }
            };
            Grid.SetRow(header, 0);
            rootGrid.Children.Add(header);

            var scrollView = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(scrollView, 1);

            var content = new VerticalStackLayout
            {
                Padding = new Thickness(24, 20, 24, 5),
                Spacing = 20
            };

            // Greeting and role badge
            var greetingGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto))
            };

            var greetingStack = new VerticalStackLayout { Spacing = 2 };
            greetingStack.Children.Add(new Label
            {
                FontFamily = "Regular",
                FontSize = 18,
                Text = "سلام، وقت بخیر!",
                TextColor = Color.FromArgb("#8A8A8A")
            });
            var fullNameLabel = new Label
            {
                FontFamily = "Bold",
                FontSize = 32,
                TextColor = primaryColor
            };
            fullNameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
            greetingStack.Children.Add(fullNameLabel);
            greetingGrid.Children.Add(greetingStack);

            var roleBadge = new Border
            {
                Padding = new Thickness(18, 10),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20) }
            };
            Grid.SetColumn(roleBadge, 1);
            roleBadge.SetBinding(VisualElement.BackgroundColorProperty, new Binding("RoleBadgeBgColor"));
            var roleBadgeTap = new TapGestureRecognizer();
            roleBadgeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("GoToAdminCommand"));
            roleBadge.GestureRecognizers.Add(roleBadgeTap);
            var roleBadgeLabel = new Label
            {
                FontFamily = "Bold",
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            roleBadgeLabel.SetBinding(Label.TextProperty, new Binding("RoleBadgeText"));
            roleBadgeLabel.SetBinding(Label.TextColorProperty, new Binding("RoleBadgeTextColor"));
            roleBadge.Content = roleBadgeLabel;
            greetingGrid.Children.Add(roleBadge);
            content.Children.Add(greetingGrid);

            // Tickers
            var tickersView = new CollectionView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
                ItemTemplate = new DataTemplate(CreateTickerItem)
            };
            tickersView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Tickers"));
            content.Children.Add(tickersView);

            // Statistics card
            var statsCard = new Border
            {
                Padding = new Thickness(20),
                HeightRequest = 110,
                BackgroundColor = primaryColor,
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(28) },
                Shadow = new Shadow
                {
                    Brush = new SolidColorBrush(new Color(0f, 0f, 0f, 0.2f)),
                    Offset = new Point(0, 6),
                    Radius = 16f
                }
            };

            var statsGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)),
                VerticalOptions = LayoutOptions.Center
            };

            VerticalStackLayout CreateStat(int column, Binding valueBinding, Color valueColor, string caption)
            {
                var stack = new VerticalStackLayout { HorizontalOptions = LayoutOptions.Center };
                Grid.SetColumn(stack, column);
                var valueLabel = new Label
                {
                    FontFamily = "Bold",
                    FontSize = 24,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = valueColor
                };
                valueLabel.SetBinding(Label.TextProperty, valueBinding);
                stack.Children.Add(valueLabel);
                stack.Children.Add(new Label
                {
                    FontFamily = "Regular",
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = caption,
                    TextColor = Colors.LightGray
                });
                return stack;
            }

            statsGrid.Children.Add(CreateStat(0, new Binding("WinRate", stringFormat: "{0:0}%"), Color.FromArgb("#55D65A"), "وین ریت"));

            var firstDivider = new BoxView
            {
                WidthRequest = 1,
                HeightRequest = 40,
                BackgroundColor = new Color(1f, 1f, 1f, 0.2f)
            };
            Grid.SetColumn(firstDivider, 1);
            statsGrid.Children.Add(firstDivider);

            statsGrid.Children.Add(CreateStat(2, new Binding("SuccessSignal"), Colors.White, "موفق"));

            var secondDivider = new BoxView
            {
                WidthRequest = 1,
                HeightRequest = 40,
                BackgroundColor = Colors.White,
                Opacity = 0.2,
                ZIndex = 100
            };
            Grid.SetColumn(secondDivider, 3);
            statsGrid.Children.Add(secondDivider);

            statsGrid.Children.Add(CreateStat(4, new Binding("TotalSignal"), Colors.White, "کل سیگنال\u200Cها"));

            statsCard.Content = statsGrid;
            content.Children.Add(statsCard);

            // Quick access
            content.Children.Add(new Label
            {
                FontFamily = "Bold",
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "دسترسی سریع",
                Margin = new Thickness(0),
                TextColor = primaryColor
            });

            var quickAccessGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)),
                ColumnSpacing = 20
            };

            VerticalStackLayout CreateQuickAccess(int column, Color iconBgColor, string icon, Color iconColor, string caption)
            {
                var stack = new VerticalStackLayout { Spacing = 12 };
                Grid.SetColumn(stack, column);
                stack.Children.Add(new Border
                {
                    Padding = new Thickness(24),
                    WidthRequest = 70,
                    HeightRequest = 70,
                    BackgroundColor = iconBgColor,
                    HorizontalOptions = LayoutOptions.Center,
                    StrokeThickness = 0,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(24) },
                    Content = new Label
                    {
                        Text = icon,
                        FontFamily = "Icons",
                        FontSize = 20,
                        TextColor = iconColor,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    }
                });
                stack.Children.Add(new Label
                {
                    FontFamily = "Regular",
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = caption,
                    TextColor = Colors.Black
                });
                return stack;
            }

            quickAccessGrid.Children.Add(CreateQuickAccess(0, goldBgColor, "\uF005", goldColor, "خرید اشتراک"));
            quickAccessGrid.Children.Add(CreateQuickAccess(1, blueBgColor, "\uF095", blueColor, "پشتیبانی"));
            quickAccessGrid.Children.Add(CreateQuickAccess(2, purpleBgColor, "\uF04B", Colors.Purple, "آموزش"));
            content.Children.Add(quickAccessGrid);

            // Latest signals
            content.Children.Add(new Label
            {
                FontFamily = "Bold",
                FontSize = 20,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "جدیدترین سیگنال\u200Cها",
                Margin = new Thickness(0),
                TextColor = primaryColor
            });

            var signalsView = new CollectionView
            {
                ItemTemplate = new DataTemplate(CreateSignalItem)
            };
            signalsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Signals"));
            content.Children.Add(signalsView);

            scrollView.Content = content;
            rootGrid.Children.Add(scrollView);

            Content = rootGrid;
        }

        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            Shell.SetTabBarIsVisible(this, true);
            // The cast needs BindingContext to still be the HomeViewModel set in the constructor.
            await ((HomeViewModel)BindingContext).InitializeAsync();
        }
    }
}
