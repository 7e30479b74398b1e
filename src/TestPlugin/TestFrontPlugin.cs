using System;
using System.Collections.Generic;
using System.IO;
using Resto.Front.Api;
using Serilog;
using TestPlugin.App.Workers;

namespace TestPlugin
{
    /// <summary>
    /// Класс плагина, который создаёт iikoFront.
    /// </summary>
    public sealed class TestFrontPlugin : IFrontPlugin
    {
        /// <summary>
        /// Коллекция подписок на события Front API.
        /// </summary>
        private readonly Stack<IDisposable> _subscriptions = new Stack<IDisposable>();

        public TestFrontPlugin()
        {
            Log.Logger = new LoggerConfiguration()
                .WriteTo.File(Path.Combine(Resto.Front.Api.PluginContext.Integration.GetDataStorageDirectoryPath(), "TestPlugin.log"))
                .CreateLogger();

            PluginContext.Initialize();
            Workers.Initialize(_subscriptions);
            Plugin.Run(_subscriptions);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            while (_subscriptions.Count > 0)
            {
                _subscriptions.Pop().Dispose();
            }

            Plugin.Stop();
        }
    }
}
