// Phone stand-in: the device's secure storage, kept in memory for the session.
using System.Collections.Concurrent;

namespace PhoneHost;

sealed class MemorySecureStorage : ISecureStorage
{
    readonly ConcurrentDictionary<string, string> values = new();

    public Task<string?> GetAsync(string key) => Task.FromResult(values.TryGetValue(key, out var v) ? v : null);
    public Task SetAsync(string key, string value)
    {
        ArgumentNullException.ThrowIfNull(value);
        values[key] = value;
        return Task.CompletedTask;
    }
    public bool Remove(string key) => values.TryRemove(key, out _);
    public void RemoveAll() => values.Clear();
}
