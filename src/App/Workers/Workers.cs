/*
 * Creates the sample worker already running with a 10-second tick, and pushes it inside a
 * CompositeDisposable, so disposing that entry disposes the worker and stops its timer.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Resto.Front.Api;

namespace TestPlugin.App.Workers
{
    public static class Workers
    {
        #region Public methods

        public static void Initialize(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(
                new CompositeDisposable
                {
                    new ExampleWorker(TimeSpan.FromSeconds(10))
                });
        }

        #endregion
    }
}
