/*
 * The API's error body, whose JSON "detail" field holds the message.
 */
using System.Text.Json.Serialization;

namespace RALMEBEX.App.MVVM.Models;

public class ApiError
{
    [JsonPropertyName("detail")]
    public string? Detail { get; set; }
}
