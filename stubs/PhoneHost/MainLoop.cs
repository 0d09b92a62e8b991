// Phone stand-in: the phone's main thread. Everything the app does runs on this one thread, as on a
// phone's UI thread: it is the app's SynchronizationContext and MAUI's dispatcher. It counts the
// async void methods still running (the app's commands and event handlers) to tell when it is idle.
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using Microsoft.Maui.Dispatching;

namespace PhoneHost;

sealed class MainLoop : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    [ThreadStatic] static MainLoop? current;
    static MainLoop? last;
    readonly BlockingCollection<Action> queue = new();
    int running;
    (Func<bool> Idle, ManualResetEventSlim Done)? waiter;
    Exception? failure;

    public MainLoop()
    {
        last = this;
        new Thread(Run) { IsBackground = true, Name = "phone main thread" }.Start();
    }

    public bool Busy => Volatile.Read(ref running) > 0;
    public static bool OnMainThread => current != null;
    public static void BeginInvoke(Action action) => (current ?? last)!.Dispatch(action);

    void Run()
    {
        current = this;
        SetSynchronizationContext(this);
        while (true)
            if (queue.TryTake(out var work, waiter == null ? -1 : 5))
                try { work(); } catch (Exception e) { failure ??= e; }
            else if (waiter is { } w && (failure != null || w.Idle()))
            {
                waiter = null;
                w.Done.Set();
            }
    }

    // Runs action on the main thread, then waits until idle() holds there with nothing queued.
    // What the app throws on the main thread (a crash on a phone) is thrown to the caller.
    public void Do(Action action, Func<bool> idle, TimeSpan timeout)
    {
        if (current == this) throw new InvalidOperationException("called on the phone's own main thread");
        var done = new ManualResetEventSlim();
        queue.Add(() => { try { action(); } finally { waiter = (idle, done); } });
        if (!done.Wait(timeout)) throw new TimeoutException($"the app was still busy after {timeout}");
        if (Interlocked.Exchange(ref failure, null) is { } e) ExceptionDispatchInfo.Throw(e);
    }

    public override void Post(SendOrPostCallback d, object? state) => queue.Add(() => d(state));
    public override SynchronizationContext CreateCopy() => this;
    public override void OperationStarted() => Interlocked.Increment(ref running);
    public override void OperationCompleted() => Interlocked.Decrement(ref running);

    public bool IsDispatchRequired => current != this;
    public bool Dispatch(Action action) { queue.Add(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => queue.Add(action));
        return true;
    }
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException("the phone stand-in has no timers");
    public IDispatcher? GetForCurrentThread() => current;
}
