/*
 * Runs an abstract Elapsed action on a repeating System.Timers.Timer and wraps it with start, stop
 * and disposal. Subclasses supply Elapsed, and the base logs through an optional logger and
 * swallows exceptions from Elapsed. Unless IsParallel is set, ticks that arrive while an earlier
 * run is still going are skipped. Timer events are raised on thread-pool threads, so Elapsed may
 * run off the creating thread.
 */
using System;
using System.Timers;
using Serilog;

namespace TestPlugin.App.Workers
{
    public abstract class BaseWorker : IDisposable
    {
        #region Construction

        /// <summary>
        /// With isRunOnInitialization the timer starts inside this constructor, before any subclass
        /// constructor body has run.
        /// </summary>
        protected BaseWorker(
            string name,
            TimeSpan interval,
            bool isRunOnInitialization = false,
            ILogger logger = default)
        {
            Name = name;
            Logger = logger;

            _isParallelLocked = false;
            IsParallel = false;

            // The interval is in milliseconds, so 10 seconds gives 10000, and the timer throws for
            // zero or negative values.
            Timer = new Timer { Interval = interval.TotalMilliseconds };
            Timer.Elapsed += TimerElapsed;

            if (isRunOnInitialization)
            {
                Start();
            }
        }

        #endregion

        #region Destructors

        ~BaseWorker()
        {
            Dispose(false);
        }

        #endregion

        #region Public methods

        public void Start()
        {
            // Repeated Start calls, like repeated Stop calls, do nothing, so each log entry marks
            // a real state change.
            if (Timer == null || Enabled)
            {
                return;
            }

            Timer.Start();

            Logger?.Information(
                "Worker started\n  Name: \'{Name}\'\n  Interval: {Interval} ms",
                Name,
                Interval);
        }

        public void Stop()
        {
            if (Timer == null || !Enabled)
            {
                return;
            }

            Timer.Stop();

            Logger?.Information("Worker \'{Name}\' stoped", Name);
        }

        #endregion

        #region Properties

        public abstract void Elapsed();

        public bool Enabled => Timer?.Enabled ?? false;

        public double Interval => Timer?.Interval ?? 0;

        public bool IsParallel { get; set; }

        public ILogger Logger { get; private set; }

        public string Name { get; private set; }

        private readonly Timer Timer;

        #endregion

        #region Private fields

        private bool _isParallelLocked;

        private bool _isDisposed;

        #endregion

        #region Event handlers

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // A tick that arrives while a non-parallel run holds the flag returns at once, so
                // that run is skipped, not queued.
                if (_isParallelLocked)
                {
                    return;
                }

                // With IsParallel true the flag is never set, so overlapping ticks each call
                // Elapsed.
                if (!IsParallel)
                {
                    _isParallelLocked = true;
                }

                Elapsed();
            }
            catch (Exception exception)
            {
                Logger?.Error(exception, "Worker \'{Name}\' return exception:", Name);
            }

            // Reached after Elapsed finishes or throws, but not after the early return, so a
            // skipped tick leaves the running tick's flag in place.
            _isParallelLocked = false;
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path, with disposing false, only marks the object disposed, and only
        /// Dispose() stops, closes and disposes the timer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing && Timer != null)
            {
                Stop();
                Timer.Close();
                Timer.Dispose();
            }

            _isDisposed = true;
        }
    }
}
