// Stand-in for CommunityToolkit.Maui (not served by the package registry): the snackbar's look.
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core;

public class SnackbarOptions
{
    public Color BackgroundColor { get; set; } = Colors.Black;
    public Color TextColor { get; set; } = Colors.White;
    public Color ActionButtonTextColor { get; set; } = Colors.White;
    public CornerRadius CornerRadius { get; set; }
}
