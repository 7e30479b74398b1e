using System;
using System.IO;
using System.Linq;
using Resto.Front.Api.Exceptions;
using TestPlugin.App.Helpers;
using TestPlugin.App.Models;
using Xunit;
using static TestPlugin.Tests.TestFront;

namespace TestPlugin.Tests
{
    public class PluginTests
    {
        [Fact]
        public void StartAndStop_AddAndRemoveButtons()
        {
            var front = new TestFront();

            Assert.Contains("[Создать клиента]", front.Run("menu"));
            var edit = front.Run("edit");
            Assert.Contains("Нет открытого заказа", edit);
            front.Run("order 1");
            edit = front.Run("edit");
            Assert.Contains("[Добавить рандомное блюдо]", edit);
            Assert.Contains("[Посмотреть рандомный параметр]", edit);
            Assert.True(File.Exists(Path.Combine(front.Folder, "data", "TestPlugin.log")));

            front.Dispose();

            Assert.DoesNotContain("[", front.Run("menu") + front.Run("edit"));
        }

        [Fact]
        public void EditScreenButtons_ChangeTheOpenOrder()
        {
            using (var front = new TestFront())
            {
                front.Run("order 2");
                var order = front.Front.GetOrders().Single();

                front.Run("edit Добавить рандомное блюдо");
                Until(() => order.FullSum == 250m);

                front.Run("edit Добавить рандомный параметр");
                Until(() => front.Front.TryGetOrderExternalDataByKey(order, "key") != null);
                var value = front.Front.TryGetOrderExternalDataByKey(order, "key");
                Assert.True(Guid.TryParse(value, out _));
                Assert.Contains($"Уведомление: {value}", front.Run("edit Посмотреть рандомный параметр"));

                front.Run("edit Добавить гостя");
                Until(() => order.CustomerIds.Count == 1);
                var client = front.Front.TryGetClientByPhone(null, "70000000002");
                Assert.Same(client, front.Front.GetClientById(order.CustomerIds[0]));
            }
        }

        [Fact]
        public void CreateClientButton_CreatesClientFoundByPhone()
        {
            using (var front = new TestFront())
            {
                front.Run("menu Создать клиента", "Пётр\n79990001122\n");

                Until(() => front.Front.TryGetClientByPhone(null, "79990001122") != null);
            }
        }

        [Fact]
        public void Services_AnswerFromTheHost()
        {
            using (var front = new TestFront())
            {
                Assert.NotNull(PluginContext.Credentials);
                Assert.Equal(100m, PluginContext.PaymentPosClient.GetPaymentLimit(Guid.NewGuid(), Guid.Empty).MaxSum);
                Assert.Null(PluginContext.PaymentPosClient.GetPaymentLimit(Guid.NewGuid(), Guid.NewGuid()));

                WaitForCacheClean(PluginContext.TestCache);
                PluginContext.TestCache.Set("k", new TestCacheObject { StringValue = "v" });
                Assert.Equal("v", PluginContext.TestCache.Get("k").StringValue);
                Assert.StartsWith(Path.Combine(front.Folder, "data"), PluginContext.TestCache.FolderPath);

                PluginContext.SetModule(new PluginNonContextModule());
                Assert.Null(PluginContext.Operations);
                Assert.Null(PluginContext.Licensing);
                PluginContext.ResetModule();
                Assert.Same(front.Front, PluginContext.Operations);
                Assert.Same(front.Front, PluginContext.Licensing);
            }
        }

        [Fact]
        public void Credentials_UnknownPinIsRefused()
        {
            using (var front = new TestFront(restaurant => restaurant.Users.ForEach(user => user.Pin = "123456")))
            {
                Assert.Throws<EntityNotFoundException>(() => PluginContext.Credentials);

                var sink = EventSink.Capture();
                front.Run("menu Создать клиента", "Пётр\n79990001122\n");
                Until(() => sink.Messages.Any(message => message.StartsWith("Неудалось добавить гостя к заказу")));
            }
        }

        [Fact]
        public void Config_WrittenWithDefaultsThenReadBack()
        {
            using (var front = new TestFront())
            {
                var path = Path.Combine(front.Folder, "configs", LocalConfigLoader.ConfigFileName);

                var config = PluginContext.Config;
                Assert.True(config.EnableAdvancedLogging);
                Assert.True(File.Exists(path));
                Assert.Equal(config.MachineId, PluginContext.Config.MachineId);

                File.WriteAllText(path, File.ReadAllText(path).Replace(">true<", ">false<"));
                Assert.False(PluginContext.Config.EnableAdvancedLogging);
            }
        }

        [Fact]
        public void TestQueue_KeepsOrderAcrossRestartOfPlugin()
        {
            string folder;

            using (var front = new TestFront())
            {
                folder = front.Folder;
                WaitForCacheClean(PluginContext.TestCache);
                PluginContext.TestQueue.Enqueue(new TestCacheObject { StringValue = "first" });
                PluginContext.TestQueue.Enqueue(new TestCacheObject { StringValue = "second" });
            }

            using (new TestFront(folder: folder))
            {
                Assert.Equal("first", PluginContext.TestQueue.Dequeue().StringValue);
                Assert.Equal("second", PluginContext.TestQueue.Dequeue().StringValue);
            }
        }
    }
}
