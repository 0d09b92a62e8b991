/*
 * Holds one user's record, mapped from JSON keys such as full_name and is_banned, and notifies
 * listeners when a value changes so bound views can refresh. Every setter compares the incoming
 * value with its backing field and returns early when they match, so assigning the same value
 * raises nothing. Otherwise it stores the value first and then raises PropertyChanged with that
 * property's name. Strings compare ordinally, so "Admin" replacing "admin" counts as a change, and
 * null equals only null.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace RALMEBEX.App.MVVM.Models;

/// <summary>
/// Represents a user of the system.
/// </summary>
public class User : INotifyPropertyChanged
{
    private int _id;
    private string? _fullName;
    private string? _email;
    private string? _role;
    private bool _isBanned;
    private bool _isActive;

    /// <summary>
    /// Handlers receive this instance as sender; with no subscribers nothing is invoked.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    [JsonPropertyName("id")]
    public int Id
    {
        get => _id;
        set
        {
            if (_id == value)
                return;
            _id = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
        }
    }

    [JsonPropertyName("full_name")]
    public string? FullName
    {
        get => _fullName;
        set
        {
            if (string.Equals(_fullName, value, StringComparison.Ordinal))
                return;
            _fullName = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(FullName)));
        }
    }

    [JsonPropertyName("email")]
    public string? Email
    {
        get => _email;
        set
        {
            if (string.Equals(_email, value, StringComparison.Ordinal))
                return;
            _email = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Email)));
        }
    }

    [JsonPropertyName("role")]
    public string? Role
    {
        get => _role;
        set
        {
            if (string.Equals(_role, value, StringComparison.Ordinal))
                return;
            _role = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Role)));
        }
    }

    [JsonPropertyName("is_banned")]
    public bool IsBanned
    {
        get => _isBanned;
        set
        {
            if (_isBanned == value)
                return;
            _isBanned = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsBanned)));
        }
    }

    [JsonPropertyName("is_active")]
    public bool IsActive
    {
        get => _isActive;
        set
        {
            if (_isActive == value)
                return;
            _isActive = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsActive)));
        }
    }

    /// <summary>
    /// Single raising point for all six properties; protected so subclasses can signal their own
    /// properties.
    /// </summary>
    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
        PropertyChanged?.Invoke(this, eventArgs);
    }
}
