/*
 * Holds one trading signal as read from the signals API, mapping snake_case JSON keys to
 * properties; SignalViewModel wraps each instance in a SignalItemViewModel for display.
 */
using PropertyChanged;
using System.Text.Json.Serialization;

namespace RALMEBEX.App.MVVM.Models
{
    [AddINotifyPropertyChangedInterface]
    public class Signal
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        [JsonPropertyName("signal_type")]
        public string SignalType { get; set; }
        /// <summary>
        /// The entry price is kept as text, while the stop and targets are nullable floats, so a
        /// missing target reads as null.
        /// </summary>
        [JsonPropertyName("entry_price")]
        public string EntryPrice { get; set; }
        [JsonPropertyName("stop_loss")]
        public float? StopLoss { get; set; }
        /// <summary>
        /// The JSON key take_profit_1 maps to TakeProfit, not to a TakeProfit1 property.
        /// </summary>
        [JsonPropertyName("take_profit_1")]
        public float? TakeProfit { get; set; }
        [JsonPropertyName("take_profit_2")]
        public float? TakeProfit2 { get; set; }
        [JsonPropertyName("take_profit_3")]
        public float? TakeProfit3 { get; set; }
        public string Notes { get; set; }
        [JsonPropertyName("trader_id")]
        public int TraderId { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Stays manual when the JSON has no source key.
        /// </summary>
        public string Source { get; set; } = "manual";
        [JsonPropertyName("created_at")]
        public DateTime CreatedAt { get; set; }
    }
}
