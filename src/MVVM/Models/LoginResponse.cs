/*
 * Reply to a successful login, read from JSON: the access token plus the user's full name and
 * role.
 */
using System.Text.Json.Serialization;

namespace RALMEBEX.App.MVVM.Models;

public class LoginResponse
{
    [JsonPropertyName("access_token")]
    public string? AccessToken { get; set; }
    [JsonPropertyName("full_name")]
    public string? FullName { get; set; }
    [JsonPropertyName("role")]
    public string? Role { get; set; }
}
