using System.Text.Json.Serialization;

namespace RALMEBEX.App.MVVM.Models;

public class RegisterRequest
{
    [JsonPropertyName("full_name")]
    public string? FullName { get; set; }
    [JsonPropertyName("email")]
    public string? Email { get; set; }
    [JsonPropertyName("password")]
    public string? Password { get; set; }
    [JsonPropertyName("referral_code")]
    public string? ReferralCode { get; set; }
    // Checked by the app alone; the server is not sent it.
    [JsonIgnore]
    public bool TermsAccepted { get; set; }
}
