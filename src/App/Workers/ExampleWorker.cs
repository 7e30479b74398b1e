/*
 * Demo worker that starts on construction by default and logs one line on each tick through the
 * static Serilog logger.
 */
using System;
using Serilog;

namespace TestPlugin.App.Workers
{
    public class ExampleWorker : BaseWorker
    {
        public ExampleWorker(TimeSpan interval, bool isRun = true) : base("ExampleWorker", interval, isRun)
        {
        }

        public override void Elapsed()
        {
            Log.Information("Worker is worked!");
        }
    }
}
