/*
 * Code-behind for a MAUI resource dictionary declared in XAML.
 */
using Microsoft.Maui.Controls;

namespace RALMEBEX.App.Resources.Styles;

public partial class AppStyle : ResourceDictionary
{
    /// <summary>
    /// Loads the resources declared in markup into this dictionary.
    /// </summary>
    public AppStyle() => InitializeComponent();
}
