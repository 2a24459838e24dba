// Stands in for the phone's platform: the one UI thread, its dispatcher and its synchronization context.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace FenroTo.Host;

public sealed class UiThread : IDispatcher, IDispatcherProvider
{
    private readonly BlockingCollection<(Action Action, bool IsWork)> _queue = new();
    private readonly Thread _thread;
    private readonly Context _context;
    private int _pendingOperations;
    private int _running;

    public UiThread()
    {
        _context = new Context(this);
        _thread = new Thread(Run) { IsBackground = true, Name = "UI" };
        _thread.Start();
    }

    /// <summary>True while the UI thread has work queued or running, or an async void method has not ended.</summary>
    public bool IsBusy => _queue.Count > 0 || Volatile.Read(ref _running) > 0 || Volatile.Read(ref _pendingOperations) > 0;

    /// <summary>Ticks whenever the UI thread runs work the app queued (not the platform's own Invoke calls).</summary>
    public long Activity { get; private set; }

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action)
    {
        _queue.Add((action, true));
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    public IDispatcher GetForCurrentThread() => this;

    /// <summary>Runs the function on the UI thread and hands back its result.</summary>
    public T Invoke<T>(Func<T> function)
    {
        if (!IsDispatchRequired)
            return function();

        var result = new TaskCompletionSource<T>();
        _queue.Add((() =>
        {
            try { result.SetResult(function()); }
            catch (Exception ex) { result.SetException(ex); }
        }, false));
        return result.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action) => Invoke(() => { action(); return true; });

    private void Run()
    {
        SynchronizationContext.SetSynchronizationContext(_context);
        foreach (var (action, isWork) in _queue.GetConsumingEnumerable())
        {
            Interlocked.Increment(ref _running);
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"UI thread: {ex}");
            }
            finally
            {
                if (isWork)
                    Activity++;
                Interlocked.Decrement(ref _running);
            }
        }
    }

    private sealed class Context(UiThread ui) : SynchronizationContext
    {
        /// <summary>
        /// Post and Send both run the callback on the UI thread. The base SynchronizationContext
        /// posts to the thread pool and runs Send on the caller's thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object? state) => ui.Dispatch(() => d(state));

        public override void Send(SendOrPostCallback d, object? state) => ui.Invoke(() => d(state));

        /// <summary>
        /// The base class does nothing in OperationStarted and OperationCompleted. Here they count
        /// pending async void methods, which IsBusy reads.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref ui._pendingOperations);

        public override void OperationCompleted() => Interlocked.Decrement(ref ui._pendingOperations);

        /// <summary>
        /// Returns this same instance, where the base class returns a new context.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;
    }

    private sealed class Timer(UiThread ui) : IDispatcherTimer
    {
        private System.Threading.Timer? _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            _timer = new System.Threading.Timer(_ => ui.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private void OnTick()
        {
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
