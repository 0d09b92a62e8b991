using System.Text.Json.Serialization;

namespace RALMEBEX.App.MVVM.Models;

/// <summary>
/// The market API's /market/stats answer: the stats of each asked pair, keyed as "btc-rls".
/// </summary>
public class NoubitexResponse
{
    [JsonPropertyName("status")]
    public string? Status { get; set; }
    [JsonPropertyName("stats")]
    public Dictionary<string, MarketStat>? Stats { get; set; }
}
