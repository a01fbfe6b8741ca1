using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace CYDARA.Host
{
    // The phone's main (UI) thread: one thread working off a queue, installed as its
    // SynchronizationContext, so awaits in handlers come back here as on a phone.
    // async void methods report OperationStarted/OperationCompleted, which are counted.
    public sealed class MainLoop : SynchronizationContext, IDisposable
    {
        readonly object _lock = new object();
        readonly Queue<(SendOrPostCallback cb, object state)> _queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<Timer> _timers = new List<Timer>();
        readonly Thread _thread;
        bool _stopped, _busy;
        int _outstanding;
        long _executed;

        // Runs on the main thread after each work item (the host's "renderer" pass).
        public Action AfterEach;
        // An exception no one caught on the main thread (on a phone: the app crashes).
        public Action<Exception> Crashed;

        public MainLoop()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == _thread;
        public int Outstanding => Volatile.Read(ref _outstanding);

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_lock)
            {
                if (_stopped) return;
                _queue.Enqueue((d, state));
                Monitor.PulseAll(_lock);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) d(state);
            else Invoke(() => { d(state); return 0; });
        }

        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref _outstanding);
        public override void OperationCompleted() => Interlocked.Decrement(ref _outstanding);

        // Runs f on the main thread and waits for it; exceptions come back to the caller.
        public T Invoke<T>(Func<T> f, TimeSpan? wait = null)
        {
            var deadline = DateTime.UtcNow + (wait ?? TimeSpan.Zero);
            if (IsMainThread) return f();
            T result = default;
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(_ =>
                {
                    try { result = f(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                }, null);
                while (!done.Wait(100))
                {
                    lock (_lock) if (_stopped) throw new InvalidOperationException("The phone is off.");
                    if (wait != null && DateTime.UtcNow > deadline) throw new TimeoutException("The main thread is busy.");
                }
            }
            error?.Throw();
            return result;
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer t = null;
            t = new Timer(_ => Post(__ =>
            {
                bool again;
                lock (_lock) if (_stopped) return;
                again = callback();
                lock (_lock)
                {
                    if (again && !_stopped) t.Change(interval, Timeout.InfiniteTimeSpan);
                    else { _timers.Remove(t); t.Dispose(); }
                }
            }, null));
            lock (_lock)
            {
                if (_stopped) { t.Dispose(); return; }
                _timers.Add(t);
                t.Change(interval, Timeout.InfiniteTimeSpan);
            }
        }

        // A snapshot for idle checks: queue empty and nothing running, with the count of
        // work items done so far (to see whether anything ran in between two snapshots).
        public bool Quiet(out long executed)
        {
            lock (_lock)
            {
                executed = _executed;
                return _queue.Count == 0 && !_busy;
            }
        }

        void Run()
        {
            SetSynchronizationContext(this);
            Background.MarkMainThread();
            while (true)
            {
                (SendOrPostCallback cb, object state) item;
                lock (_lock)
                {
                    while (_queue.Count == 0 && !_stopped) Monitor.Wait(_lock);
                    if (_stopped) return;
                    item = _queue.Dequeue();
                    _busy = true;
                }
                try
                {
                    item.cb(item.state);
                    AfterEach?.Invoke();
                }
                catch (Exception e) { Crashed?.Invoke(e); }
                finally
                {
                    lock (_lock) { _busy = false; _executed++; }
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _stopped = true;
                foreach (var t in _timers) t.Dispose();
                _timers.Clear();
                _queue.Clear();
                Monitor.PulseAll(_lock);
            }
            if (!IsMainThread) _thread.Join(2000);
        }
    }
}
