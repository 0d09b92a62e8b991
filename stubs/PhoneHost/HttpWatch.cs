// Phone stand-in: counts the HTTP requests in flight, from System.Net.Http's diagnostics, so the
// host knows when the app is waiting on the network.
using System.Diagnostics;

namespace PhoneHost;

sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object?>>
{
    static int inFlight;
    static IDisposable? subscription;

    public static int InFlight => Volatile.Read(ref inFlight);
    public static void Begin() => subscription ??= DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

    public void OnNext(DiagnosticListener listener)
    {
        if (listener.Name == "HttpHandlerDiagnosticListener")
            listener.Subscribe(this, name => name is "System.Net.Http.Request" or "System.Net.Http.Response");
    }

    public void OnNext(KeyValuePair<string, object?> e)
    {
        if (e.Key == "System.Net.Http.Request") Interlocked.Increment(ref inFlight);
        else if (e.Key == "System.Net.Http.Response") Interlocked.Decrement(ref inFlight);
    }

    public void OnCompleted() { }
    public void OnError(Exception error) { }
}
