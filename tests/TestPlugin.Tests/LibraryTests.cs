using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using TestPlugin.App.Cache;
using TestPlugin.App.Extensions;
using TestPlugin.App.Models;
using TestPlugin.App.Queues;
using TestPlugin.App.Workers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TestPlugin.Tests
{
    public class LibraryTests
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "testplugin-" + Guid.NewGuid());

        public LibraryTests()
        {
            TestFront.WaitForCacheClean(NewCache());
        }

        private ICache<TestCacheObject> NewCache() =>
            new CacheBuilder().SetFolderPath(_folder).SetRegionName("region").GetCache<TestCacheObject>();

        [Fact]
        public void Cache_StoresReadsAndRemovesObjects()
        {
            var cache = NewCache();
            cache.Set("a", new TestCacheObject { StringValue = "first", BoolValue = true });
            cache.Set("b", new TestCacheObject { StringValue = "second" });

            Assert.Equal("first", cache.Get("a").StringValue);
            Assert.Equal(new[] { "a", "b" }, cache.GetKeys().OrderBy(key => key));
            Assert.Equal("second", cache.GetAll()["b"].StringValue);
            Assert.True(cache.Contains("a"));
            Assert.True(cache.Contains(item => item.StringValue == "second"));
            Assert.False(cache.Contains(item => item.StringValue == "third"));

            cache.Remove("a");
            Assert.Null(cache.Get("a"));
            Assert.False(cache.Contains("a"));

            cache.Clear();
            Assert.Empty(cache.GetKeys());
        }

        [Fact]
        public void CachedQueue_KeepsOrderAcrossInstances()
        {
            var queue = new CachedQueue<TestCacheObject>(NewCache());
            Assert.Null(queue.Dequeue());

            queue.Enqueue(new TestCacheObject { StringValue = "1" });
            queue.Enqueue(new TestCacheObject { StringValue = "2" });
            queue.Enqueue(new TestCacheObject { StringValue = "3" });

            Assert.Equal("1", queue.Peek().StringValue);
            Assert.Equal("1", queue.Dequeue().StringValue);

            var restarted = new CachedQueue<TestCacheObject>(NewCache());
            Assert.True(restarted.Contains(item => item.StringValue == "3"));
            Assert.Equal("2", restarted.Dequeue().StringValue);
            Assert.Equal("3", restarted.Dequeue().StringValue);
            Assert.Null(restarted.Peek());

            // Элемент, поставленный до перевода часов назад, остаётся первым.
            NewCache().Set(DateTime.Now.AddHours(1).Ticks.ToString(), new TestCacheObject { StringValue = "4" });
            restarted.Enqueue(new TestCacheObject { StringValue = "5" });
            Assert.Equal("4", restarted.Dequeue().StringValue);
            Assert.Equal("5", restarted.Dequeue().StringValue);
        }

        [Fact]
        public void ExampleWorker_RunsWhileStarted()
        {
            var sink = EventSink.Capture();

            using (var worker = new ExampleWorker(TimeSpan.FromMilliseconds(20)))
            {
                Assert.True(SpinWait.SpinUntil(() => sink.Messages.Count >= 2, 5000));
                Assert.Contains("Worker is worked!", sink.Messages);

                worker.Stop();
                Thread.Sleep(100);
                var count = sink.Messages.Count;
                Thread.Sleep(200);
                Assert.Equal(count, sink.Messages.Count);
            }
        }

        [Fact]
        public void Worker_LogsExceptionAndGoesOn()
        {
            var sink = new EventSink();

            using (var worker = new FailingWorker(new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger()))
            {
                worker.Start();
                Assert.True(SpinWait.SpinUntil(() => worker.Calls >= 3, 5000));
            }

            Assert.Contains(sink.Messages, message => message.Contains("return exception"));
        }

        [Fact]
        public void Extensions_ConvertObjects()
        {
            var config = new Config { EnableAdvancedLogging = true, MachineId = Guid.NewGuid() };

            var read = config.ToXML().GetObjectFromXML<Config>();

            Assert.Equal(config.MachineId, read.MachineId);
            Assert.True(read.EnableAdvancedLogging);
            Assert.Equal(string.Empty, ((object) null).ToJson());
            Assert.Equal("x", "{\"StringValue\":\"x\"}".GetObjectFromJson<TestCacheObject>().StringValue);
            Assert.Equal(
                new[] { "a" },
                new Dictionary<string, string> { ["a"] = "1", ["b"] = " ", [" "] = "2" }.GetWithoutNull().Keys);
        }

        private class FailingWorker : BaseWorker
        {
            public FailingWorker(ILogger logger) : base("FailingWorker", TimeSpan.FromMilliseconds(20), logger: logger)
            {
            }

            public int Calls;

            public override void Elapsed()
            {
                Interlocked.Increment(ref Calls);
                throw new InvalidOperationException("Failed");
            }
        }
    }

    /// <summary>
    /// Сток Serilog, запоминающий отрисованные сообщения.
    /// </summary>
    public class EventSink : ILogEventSink
    {
        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// Направляет статический лог Serilog в новый сток.
        /// </summary>
        public static EventSink Capture()
        {
            var sink = new EventSink();
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger();
            return sink;
        }

        public void Emit(LogEvent logEvent)
        {
            lock (Messages)
            {
                Messages.Add(logEvent.RenderMessage());
            }
        }
    }
}
