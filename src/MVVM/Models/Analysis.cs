/*
 * Holds one analysis record read from JSON, mapping snake_case keys to properties, with change
 * notification added by the PropertyChanged attribute.
 */
using PropertyChanged;
using System.Text.Json.Serialization;

namespace RALMEBEX.App.MVVM.Models;

[AddINotifyPropertyChangedInterface]
public class Analysis
{
    public int Id { get; set; }

    [JsonPropertyName("image_url")]
    public string ImageUrl { get; set; }
    public string Description { get; set; }
    [JsonPropertyName("trader_id")]
    public int TraderId { get; set; }
    [JsonPropertyName("created_at")]
    public DateTime CreatedAt { get; set; }
}
