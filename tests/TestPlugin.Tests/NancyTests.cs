using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using TestPlugin.TestCases.Examples;
using Xunit;

namespace TestPlugin.Tests
{
    public class NancyTests : IDisposable
    {
        private readonly Stack<IDisposable> _subscriptions = new Stack<IDisposable>();

        private readonly EventSink _sink;

        private readonly TestFront _front = new TestFront();

        public NancyTests()
        {
            _sink = EventSink.Capture();
            NancyExamples.RunSelfHostServer(_subscriptions);

            _front.Run("order 1");
            _front.Run("add Борщ");
            _front.Run("order 2");
            _front.Run("pay Наличные");
            _front.Run("delivery");
        }

        private static (HttpStatusCode Status, string Body) Get(string pathAndQuery)
        {
            HttpWebResponse response;

            try
            {
                response = (HttpWebResponse) WebRequest.CreateHttp("http://localhost:9002" + pathAndQuery).GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse) e.Response;
            }

            using (response)
            {
                return (response.StatusCode, new StreamReader(response.GetResponseStream()).ReadToEnd());
            }
        }

        private static string Token => PluginContext.Config.AuthToken;

        private static string Count(string query) => Get($"/orders?token={Token}" + query).Body.Split('\n')[2].Trim();

        [Fact]
        public void Orders_AnswerOpenTableOrdersFiltered()
        {
            var order = _front.Front.GetOrders().First();

            var (status, body) = Get($"/orders?token={Token}");
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Contains("\"status\": \"200\"", body);
            Assert.Contains("\"count\": \"1\"", body);
            Assert.Contains(order.Id.ToString(), body);

            Assert.Equal("\"count\": \"1\",", Count("&orderId=" + order.Id));
            Assert.Equal("\"count\": \"0\",", Count("&orderId=" + Guid.NewGuid()));
            Assert.Equal("\"count\": \"0\",", Count("&dateFrom=2100-01-01"));
            Assert.Equal("\"count\": \"1\",", Count("&dateTo=2100-01-01"));
            Assert.Equal("\"count\": \"0\",", Count("&isClosed=1"));
            Assert.Equal("\"count\": \"0\",", Count("&isBill=1"));

            _front.Front.PrintBillCheque(null, order);
            Assert.Equal("\"count\": \"1\",", Count("&isBill=1"));
            Assert.Equal("\"count\": \"0\",", Count("&isBill=0"));
        }

        [Fact]
        public void Orders_RefuseBadRequests()
        {
            Assert.Equal((HttpStatusCode.Unauthorized, "Авторизационный токен не может быть пустым"), Get("/orders"));
            Assert.Equal((HttpStatusCode.Unauthorized, "Авторизационный токен указан не верно"), Get("/orders?token=123"));
            Assert.Equal((HttpStatusCode.BadRequest, "Value 'isClosed' is not correct[0,1]."), Get($"/orders?token={Token}&isClosed=2"));
            Assert.Equal((HttpStatusCode.BadRequest, "Value 'isBill' is not correct[0,1]."), Get($"/orders?token={Token}&isBill=-2"));
            Assert.Equal(
                (HttpStatusCode.BadRequest, "The 'dateFrom' cannot exceed the 'date_to'."),
                Get($"/orders?token={Token}&dateFrom=2030-01-01&dateTo=2020-01-01"));

            var (status, body) = Get($"/orders?token={Token}&orderId=abc");
            Assert.Equal(HttpStatusCode.InternalServerError, status);
            Assert.Contains(body, _sink.Messages);
        }

        [Fact]
        public void OldOrder_AnswersClosedOrderByIdOrNumber()
        {
            var closed = _front.Front.GetOrders().Single(order => order.Number == 2);

            foreach (var path in new[] { $"/v1/get_old_order?token={Token}&orderNum=2", $"/add_guest?token={Token}&orderId=" + closed.Id })
            {
                var (status, body) = Get(path);
                Assert.Equal(HttpStatusCode.OK, status);
                Assert.Contains(closed.Id.ToString(), body);
            }

            var (refusedStatus, refused) = Get($"/v1/get_old_order?token={Token}&orderNum=1");
            Assert.Equal(HttpStatusCode.InternalServerError, refusedStatus);
            Assert.Contains("не найден", refused);
        }

        [Fact]
        public void Requests_AreLoggedAndStopFreesPort()
        {
            Get($"/orders?token={Token}");

            Assert.Contains(_sink.Messages, message => message.Contains("UserHostAddress: \"127.0.0.1\""));
            Assert.Contains(_sink.Messages, message => message.Contains($"/orders?token={Token} responded 200"));

            StopServer();
            var error = Assert.Throws<WebException>(() => Get("/orders"));
            Assert.Equal(WebExceptionStatus.ConnectFailure, error.Status);
        }

        private void StopServer()
        {
            while (_subscriptions.Count > 0)
            {
                _subscriptions.Pop().Dispose();
            }
        }

        public void Dispose()
        {
            StopServer();
            _front.Dispose();
        }
    }
}
