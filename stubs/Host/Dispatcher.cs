// Stand-in for the phone's main (UI) thread and its message loop (Android's Looper/Handler):
// one thread with a queue of actions and timers, installed as that thread's SynchronizationContext
// so that awaits in the app's handlers come back to it, as on the phone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Host
{
    /// <summary>
    /// Runs queued actions and timers on one background thread that installs itself as that
    /// thread's SynchronizationContext, so Post and awaits resumed there come back to it. Each pass
    /// takes every queued action and every due timer as one batch, runs them, then runs AfterBatch;
    /// a timer whose tick returns true is added again. An exception escaping an action goes to
    /// OnError and the loop carries on, unlike Android's main thread, where it ends the app.
    /// </summary>
    public sealed class Dispatcher : SynchronizationContext
    {
        readonly object _lock = new object();
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly List<(long due, TimeSpan every, Func<bool> tick)> _timers = new List<(long, TimeSpan, Func<bool>)>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly Thread _thread;
        volatile bool _stop, _busy;
        int _operations;
        long _lastWork;

        /// <summary>Called on the dispatcher thread after each batch of work.</summary>
        public Action AfterBatch;
        /// <summary>Called with an exception that escaped an action (the phone would crash).</summary>
        public Action<Exception> OnError;

        public Dispatcher(CultureInfo culture)
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "phone-main", CurrentCulture = culture, CurrentUICulture = culture };
            _thread.Start();
        }

        public bool IsDispatcherThread => Thread.CurrentThread == _thread;
        /// <summary>async void handlers that have started and not finished.</summary>
        public int PendingOperations => Volatile.Read(ref _operations);
        /// <summary>Queue empty, nothing running, no work for the given time.</summary>
        public bool IsQuiet(int settleMs)
        {
            lock (_lock)
                return _queue.Count == 0 && !_busy && _clock.ElapsedMilliseconds - _lastWork >= settleMs;
        }

        public void Invoke(Action action)
        {
            lock (_lock) { _queue.Enqueue(action); Monitor.PulseAll(_lock); }
        }

        public void StartTimer(TimeSpan every, Func<bool> tick)
        {
            lock (_lock)
            {
                _timers.Add((_clock.ElapsedMilliseconds + (long)every.TotalMilliseconds, every, tick));
                Monitor.PulseAll(_lock);
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsDispatcherThread) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Invoke(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw new InvalidOperationException(error.Message, error);
        }

        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref _operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public void Stop()
        {
            lock (_lock) { _stop = true; Monitor.PulseAll(_lock); }
            if (!IsDispatcherThread) _thread.Join(2000);
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                var batch = new List<Action>();
                lock (_lock)
                {
                    while (!_stop)
                    {
                        long now = _clock.ElapsedMilliseconds;
                        while (_queue.Count > 0) batch.Add(_queue.Dequeue());
                        foreach (var t in _timers.Where(t => t.due <= now).OrderBy(t => t.due).ToList())
                        {
                            _timers.Remove(t);
                            batch.Add(() => { if (t.tick()) StartTimer(t.every, t.tick); });
                        }
                        if (batch.Count > 0) break;
                        long next = long.MaxValue;
                        foreach (var t in _timers) next = Math.Min(next, t.due);
                        Monitor.Wait(_lock, next == long.MaxValue ? 1000 : (int)Math.Max(1, next - now));
                    }
                    if (_stop) return;
                    _busy = true;
                }
                foreach (var action in batch) Run(action);
                Run(AfterBatch);
                lock (_lock) { _busy = false; _lastWork = _clock.ElapsedMilliseconds; }
            }
        }

        void Run(Action action)
        {
            try { action?.Invoke(); }
            catch (Exception e) { OnError?.Invoke(e); }
        }
    }
}
