using System;
using System.IO;
using System.Threading;
using IikoFront;
using TestPlugin.App.Cache;
using TestPlugin.App.Models;
using Xunit;

namespace TestPlugin.Tests
{
    /// <summary>
    /// Заглушка iikoFront в памяти с запущенным плагином.
    /// </summary>
    public sealed class TestFront : IDisposable
    {
        private readonly StringWriter _output = new StringWriter();

        public TestFront(Action<Restaurant> change = null, string folder = null)
        {
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "testplugin-" + Guid.NewGuid());
            Restaurant = Restaurant.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "restaurant.json"));
            change?.Invoke(Restaurant);
            Front = new Front(Restaurant, Folder, new StringReader(string.Empty), _output);
            Front.Start(typeof(TestFrontPlugin).Assembly);
        }

        public string Folder { get; }

        public Restaurant Restaurant { get; }

        public Front Front { get; }

        public string Output => _output.ToString();

        /// <summary>
        /// Выполняет команду кассира с ответами на диалоги и возвращает напечатанное ею.
        /// </summary>
        public string Run(string command, string answers = "")
        {
            var start = _output.ToString().Length;
            Front.Input = new StringReader(answers);
            Front.Execute(command);
            return _output.ToString().Substring(start);
        }

        /// <summary>
        /// Ждёт изменения, которое плагин делает в фоновой задаче.
        /// </summary>
        public static void Until(Func<bool> condition)
        {
            Assert.True(SpinWait.SpinUntil(
                () =>
                {
                    try
                    {
                        return condition();
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                },
                5000));
        }

        /// <summary>
        /// Первый FileCache в новой папке чистит её в фоне и может удалить запись, которую застанет
        /// недописанной: ждём конца чистки.
        /// </summary>
        public static void WaitForCacheClean(ICache<TestCacheObject> cache)
        {
            cache.GetKeys();
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(cache.FolderPath, "cache.lcd")), 5000));
        }

        public void Dispose()
        {
            Front.Stop();
        }
    }
}
