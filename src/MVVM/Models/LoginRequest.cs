/*
 * Login body sent to the API, serialised as JSON "email" and "password".
 */
using System.Text.Json.Serialization;

namespace RALMEBEX.App.MVVM.Models;

public class LoginRequest
{
    [JsonPropertyName("email")]
    public string? Email { get; set; }
    [JsonPropertyName("password")]
    public string? Password { get; set; }
}
