using System;
using System.Diagnostics.Tracing;
using System.Threading;

namespace CYDARA.Host
{
    // Work the app started from the main thread that runs elsewhere: code on other threads that
    // came from the main thread (Task.Run, awaits resumed on the thread pool; seen through an
    // AsyncLocal that flows with it) and web requests in flight. The phone is not idle while any runs.
    static class Background
    {
        static readonly AsyncLocal<object> Origin = new AsyncLocal<object>(Changed);
        static readonly Requests Http = new Requests();
        [ThreadStatic] static bool _isMain;
        static int _running;

        public static bool Quiet => Volatile.Read(ref _running) <= 0 && Volatile.Read(ref Http.InFlight) <= 0;

        // Called on the main thread: what it starts carries the mark.
        public static void MarkMainThread()
        {
            _isMain = true;
            Origin.Value = Http;
        }

        static void Changed(AsyncLocalValueChangedArgs<object> a)
        {
            if (!a.ThreadContextChanged || _isMain) return;
            if (a.PreviousValue == null && a.CurrentValue != null) Interlocked.Increment(ref _running);
            else if (a.PreviousValue != null && a.CurrentValue == null) Interlocked.Decrement(ref _running);
        }

        sealed class Requests : EventListener
        {
            public int InFlight;

            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name == "System.Net.Http") EnableEvents(source, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart") Interlocked.Increment(ref InFlight);
                else if (e.EventName == "RequestStop") Interlocked.Decrement(ref InFlight);
            }
        }
    }
}
