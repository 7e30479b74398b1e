using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IikoFront;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using TestPlugin.TestCases.Examples;
using TestPlugin.TestCases.RT_72;
using Xunit;

namespace TestPlugin.Tests
{
    public class PaymentTests
    {
        private readonly Stack<IDisposable> _subscriptions = new Stack<IDisposable>();

        private static Order OpenOrder(TestFront front, string product = "Борщ")
        {
            front.Run("order 1");
            front.Run("add " + product);
            return (Order) front.Front.GetOrders().Last();
        }

        private static PaymentType PaymentType(TestFront front, string name) =>
            (PaymentType) front.Front.GetPaymentTypes().Single(type => type.Name == name);

        [Fact]
        public void BillAdditionalInfo_PrintsTextAfterCheque()
        {
            using (var front = new TestFront())
            {
                BillAdditionalInfo.Run(_subscriptions);
                var order = OpenOrder(front);

                Assert.Contains("<center>Спасибо за таску RT-72</center>", front.Run("pay Наличные"));
                Assert.Equal(OrderStatus.Closed, order.Status);
            }
        }

        [Fact]
        public void PayEditorConfirm_CancelsOrGoesOn()
        {
            using (var front = new TestFront())
            {
                PayEditorConfirm.Run(_subscriptions);
                var order = OpenOrder(front);

                var output = front.Run("pay Наличные", "n\n");
                Assert.Contains("Внимание! Продолжить?", output);
                Assert.Contains("отменён", output);
                Assert.Equal(OrderStatus.New, order.Status);
                Assert.Empty(order.Payments);

                front.Run("pay Наличные", "y\n");
                Assert.Equal(OrderStatus.Closed, order.Status);
                Assert.Equal(300m, order.Payments.Single().Sum);
            }
        }

        [Fact]
        public void PaymentProcessor_SetsExactSumOrKeepsIt()
        {
            using (var front = new TestFront())
            {
                PaymentProcessorRegistrator.Run(_subscriptions);
                var cash = PaymentType(front, "Наличные");

                var exact = OpenOrder(front);
                front.Front.AddPaymentItem(100m, null, cash, exact, null);
                Assert.Contains("Добавить с точной суммой?", front.Run("pay TestPaymentType", "y\n"));
                Assert.Equal(300m, exact.Payments.Last().Sum);

                var kept = OpenOrder(front);
                front.Front.AddPaymentItem(100m, null, cash, kept, null);
                front.Run("pay TestPaymentType", "n\n");
                Assert.Equal(200m, kept.Payments.Last().Sum);

                _subscriptions.Pop().Dispose();
                Assert.DoesNotContain(front.Front.GetPaymentTypes(), type => type.Name == "TestPaymentType");
            }
        }

        [Fact]
        public void PaymentProcessor_LogsFailedPopup()
        {
            using (var front = new TestFront())
            {
                PaymentProcessorRegistrator.Run(_subscriptions);
                var sink = EventSink.Capture();
                var order = OpenOrder(front);
                var input = new StringReader(string.Empty);
                input.Dispose();

                front.Front.Input = input;
                front.Front.Execute("pay TestPaymentType");

                Assert.Contains(sink.Messages, message => message.Contains("Failed to showing popup"));
                Assert.Equal(OrderStatus.Closed, order.Status);
            }
        }

        [Fact]
        public void PosLimitNotification_AddsClientAndShowsLimits()
        {
            using (var front = new TestFront())
            {
                PosExamples.PosLimitNotification(_subscriptions);
                var order = OpenOrder(front);

                Assert.DoesNotContain("Ошибка", front.Run("menu Добавить гостя", "\n"));
                Assert.Empty(order.CustomerIds);

                var output = front.Run("menu Добавить гостя", "1\n");

                Assert.Same(front.Front.TryGetClientByPhone(null, "70000000001"), front.Front.GetClientById(order.CustomerIds.Single()));
                Assert.Contains("Бонусные лимиты минимум: 0, максимум: 100", output);
            }
        }

        [Fact]
        public void AutoAddIikoCard_AddsOnePointPaymentForCustomer()
        {
            using (var front = new TestFront())
            {
                PosExamples.AutoAddIikoCardPointOnNavigatingToPaymentScreen(_subscriptions);
                PayEditorConfirm.Run(_subscriptions);
                var order = OpenOrder(front);
                front.Front.AddClientToOrder(null, order, front.Front.TryGetClientByPhone(null, "70000000001"));

                front.Run("pay Наличные", "n\n");
                front.Run("pay Наличные", "y\n");

                var iikoCard = order.Payments.Single(payment => payment.Type.Name == "iikoCard");
                Assert.Equal(100m, iikoCard.Sum);
                var data = (IikoCard51PaymentItemAdditionalData) iikoCard.AdditionalData;
                Assert.Equal("ivan@example.com", data.Credential);
                Assert.Equal(IikoCard51SearchScope.Global, data.SearchScope);
                Assert.Equal(200m, order.Payments.Single(payment => payment.Type.Name == "Наличные").Sum);

                var withoutCustomer = OpenOrder(front);
                front.Run("pay Наличные", "y\n");
                Assert.Equal("Наличные", withoutCustomer.Payments.Single().Type.Name);

                var withoutEmail = OpenOrder(front);
                var client = (Client) front.Front.TryGetClientByPhone(null, "70000000002");
                client.Emails = new List<EmailDto>();
                front.Front.AddClientToOrder(null, withoutEmail, client);
                front.Run("pay Наличные", "y\n");
                Assert.Equal(OrderStatus.Closed, withoutEmail.Status);
                Assert.Null(((IikoCard51PaymentItemAdditionalData) withoutEmail.Payments.First().AdditionalData).Credential);
            }
        }
    }
}
