/*
 * One pair's entry in the market stats reply; both values arrive and stay as strings.
 */
using System.Text.Json.Serialization;

namespace RALMEBEX.App.MVVM.Models;

public class MarketStat
{
    [JsonPropertyName("latest")]
    public string? Latest { get; set; }
    [JsonPropertyName("dayChange")]
    public string? DayChange { get; set; }
}
