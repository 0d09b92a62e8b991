/*
 * One ticker row for display; HomePage's ticker card binds all five properties.
 */
namespace RALMEBEX.App.MVVM.Models;

public class MarketTicker
{
    public string? Symbol { get; set; }
    public string? Price { get; set; }
    public string? Change { get; set; }
    public bool IsPositive { get; set; }
    public string? Unit { get; set; }
}
