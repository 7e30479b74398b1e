using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IikoFront;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using TestPlugin.TestCases.Examples;
using Xunit;

namespace TestPlugin.Tests
{
    public class ExampleTests
    {
        private readonly Stack<IDisposable> _subscriptions = new Stack<IDisposable>();

        private static string Data(TestFront front, params string[] path) =>
            Path.Combine(new[] { front.Folder, "data" }.Concat(path).ToArray());

        private static string ReadLog(TestFront front)
        {
            using (var stream = new FileStream(Data(front, "TestPlugin.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new StreamReader(stream).ReadToEnd();
            }
        }

        [Fact]
        public void CheckET5_ButtonsEditGuestsAndExportLists()
        {
            using (var front = new TestFront())
            {
                OldExamples.Check_ET_5(_subscriptions);

                Assert.Contains("[Sample] Ошибка", front.Run("menu Добавить гостя", "1\n"));

                front.Run("order 1");
                front.Run("add Чай");
                var order = (Order) front.Front.GetOrders().Single();
                Assert.Contains("Добавлен гость", front.Run("menu Добавить гостя", "1\nОльга\n"));
                Assert.Equal(new[] { "Гость 1", "Ольга" }, order.Guests.Select(guest => guest.Name));
                front.Run("menu Удалить гостя", "1\n1\n");
                Assert.Equal("Ольга", order.Guests.Single().Name);
                Assert.Equal(0m, order.ResultSum);

                front.Run("menu Выгрузить список офиков");
                var staff = File.ReadAllText(Data(front, "ET_5", "Список сотрудников.json"));
                Assert.Contains("Администратор", staff);
                Assert.DoesNotContain("Постоянный гость", staff);
                front.Run("menu Выгрузить список блюд");
                var products = File.ReadAllText(Data(front, "ET_5", "Список блюд.json"));
                Assert.All(front.Restaurant.Products, product => Assert.Contains(product.Name, products));
            }
        }

        [Fact]
        public void DeliveryCases_LogOpenDeliveryChangesAndSessionClosing()
        {
            using (var front = new TestFront())
            {
                var sink = EventSink.Capture();
                OldExamples.SampleDelivery(_subscriptions);
                OrderExamples.OrderChanged(_subscriptions);
                DeliveryExamples.CatchingTransferDeliveryOrderToTimeToCookStatus(_subscriptions);

                front.Run("order 1");
                Assert.DoesNotContain("DeliveryOrderChanged", sink.Messages);
                front.Run("delivery");
                front.Run("add Чай");
                front.Run("pay Наличные");
                var count = sink.Messages.Count(message => message == "DeliveryOrderChanged");
                Assert.True(count > 0);
                front.Front.AddOrderGuest(Guid.NewGuid(), "Курьер", front.Front.GetOrders().Last(), null);
                front.Run("storno 2");
                Assert.Equal(count, sink.Messages.Count(message => message == "DeliveryOrderChanged"));

                front.Run("close-session");
                Assert.Contains("CafeSessionClosing", sink.Messages);
            }
        }

        [Fact]
        public void Demo_LogsExamplesAndNotifiesOrderChanges()
        {
            using (var front = new TestFront())
            {
                Demo.Run(_subscriptions);

                Assert.Contains("Сообщение для пользователя об изменении заказа номер 1!", front.Run("order 1"));
                var log = ReadLog(front);
                Assert.Contains("[WRN] Some text", log);
                Assert.Contains("This text will be placed in the template as FirstText: This text", log);
                Assert.Contains("\"AnotherText\":\"Some text in nested object\"", log);
                Assert.Contains("System.FormatException: Exception whose stacktrace", log);
                Assert.Contains("at TestPlugin.TestCases.Examples.Demo.LoggerExample", log);
            }
        }

        [Fact]
        public void EntityCheckers_SaveTableSectionAndOrderStages()
        {
            using (var front = new TestFront())
            {
                EntityExamples.TablesChecker(_subscriptions);
                EntityExamples.RestaurantSectionsChecker(_subscriptions);
                Assert.Contains("\"Number\": 1", File.ReadAllText(Data(front, "Tables", "Список столов.json")));
                Assert.Contains("Основной зал", File.ReadAllText(Data(front, "RestaurantSections", "Список Залов.json")));

                front.Run("order 2");
                front.Run("pay Наличные");
                EntityExamples.OrderStagesChecker(_subscriptions);

                var order = (Order) front.Front.GetOrders().Last();
                Assert.Equal(OrderStatus.Closed, order.Status);
                Assert.NotNull(order.BillTime);
                Assert.Equal(new[] { "Гость 1", "Гость 2" }, order.Guests.Select(guest => guest.Name));
                Assert.Equal(new[] { 150m, 150m, 40m }, order.Payments.Select(payment => payment.Sum));
                Assert.All(order.Payments, payment => Assert.True(payment.IsPrepay && payment.Type.Name == "Банковская карта"));
                Assert.All(order.Items, item => Assert.NotNull(item.PrintTime));
                Assert.Equal(6, Directory.GetFiles(Data(front, "OrderStages")).Length);

                front.Run("storno 1");
                Assert.Equal(6, Directory.GetFiles(Data(front, "OrderStages")).Length);
                front.Run("storno 2");
                Assert.True(File.Exists(Data(front, "OrderStages", "Заказ отменен (сторно).json")));
            }
        }

        [Fact]
        public void KitchenCases_ServeClosedOrdersAndCook()
        {
            using (var front = new TestFront())
            {
                var sink = EventSink.Capture();
                KitchenScreenExamples.ChangeOrderSubscribeSafe(_subscriptions);

                front.Run("order 1");
                front.Run("pay Наличные");
                Assert.Contains(sink.Messages, message => message.Contains("Sequence contains no matching element"));

                front.Run("order 2");
                front.Run("add Борщ");
                var order = front.Front.GetOrders().Last();
                order.DoCooking();
                Assert.All(order.Items, item => Assert.NotNull(item.CookingStartTime));
                var kitchenItem = (KitchenOrderItem) front.Front.GetKitchenOrders().Single().Items.Single();
                Assert.Equal(KitchenOrderItemProcessingStatus.Idle, kitchenItem.ProcessingStatus);

                front.Run("pay Наличные");
                Assert.Equal(KitchenOrderItemProcessingStatus.Served, kitchenItem.ProcessingStatus);
                Assert.Contains("Борщ x1: Served", front.Run("kitchen"));
                Assert.Throws<ArgumentNullException>(() => ((IOrder) null).DoCooking());
            }
        }

        [Fact]
        public void GetStocks_LogsStockLists()
        {
            using (var front = new TestFront())
            {
                StocksExamples.GetStocks(_subscriptions);

                Assert.Contains("Основной склад: Манго Шейк 12, Борщ 5, Чай 40", ReadLog(front));
            }
        }

        [Fact]
        public void UiShow_ShowsWhyTheWindowCannotOpen()
        {
            using (var front = new TestFront())
            {
                UiExamples.Show(_subscriptions);

                Assert.Contains("Ошибка", front.Run("menu Вывод окна"));
            }
        }
    }
}
