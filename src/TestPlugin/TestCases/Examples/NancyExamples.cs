/*
 * Exposes the front's order data over a self-hosted HTTP server on port 9002. RunSelfHostServer
 * starts the host and pushes it onto the caller's stack, so disposing that stack stops it. Nancy
 * serves the OldOrders module, whose constructor sets up request logging and maps the routes. Each
 * handler calls AuthCheck first inside its try block. A missing or wrong token query parameter
 * becomes a 401 reply, and any other exception is logged and returned as a 500 with its message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nancy;
using Nancy.Hosting.Self;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Serilog;
using TestPlugin.App.Extensions;
using Formatting = Newtonsoft.Json.Formatting;

// ReSharper disable once CheckNamespace
namespace TestPlugin.TestCases.Examples
{ 
    public static class NancyExamples
    {
        /// <summary>
        /// Holds the running host and is reassigned on each RunSelfHostServer call, so a second
        /// call replaces the reference while the earlier host stays on the stack.
        /// </summary>
        private static NancyHost Host;

        public static void RunSelfHostServer(Stack<IDisposable> subscriptions)
        {
            // RewriteLocalhost lets the localhost URI bind to all host names, and
            // CreateAutomatically lets Nancy try to create the URL reservation the listener needs;
            // listener failures go to the log through the callback.
            var hostConfigs = new HostConfiguration
            {
                RewriteLocalhost = true,
                UnhandledExceptionCallback = (ex) => Log.Error(ex, ex.Message),
                UrlReservations = new UrlReservations {
                    CreateAutomatically = true
                }
            };

            var uri = new UriBuilder("http://localhost:9002").Uri;

            Host = new NancyHost(hostConfigs, uri);
            Host.Start();

            // Placed on the shared stack so the plugin's disposal of its subscriptions also stops
            // the listener.
            subscriptions.Push(Host);
        }

        public class ModuleBase : NancyModule
        {
            /// <summary>
            /// Reads the token query parameter, and both failure cases throw
            /// UnauthorizedAccessException. Every handler here catches that exception as a 401, so
            /// this must be called inside the handler's try block.
            /// </summary>
            public void AuthCheck()
            {
                var authToken = (string) Request.Query.token;
                if (authToken == null)
                    throw new UnauthorizedAccessException($"Авторизационный токен не может быть пустым");
                if (authToken != PluginContext.Config.AuthToken)
                    throw new UnauthorizedAccessException($"Авторизационный токен указан не верно");
            }
        }
        
        public class OldOrders : ModuleBase
        {
            public OldOrders()
            {
                // Logs method, URL, client address, form, headers and cookies for every request to
                // this module; returning null lets Nancy go on to the matched route.
                Before += context =>
                {
                    Log.Information("{Method} {Url}\n" +
                        "  UserHostAddress: {UserHostAddress}\n\n" +
                        "  Form: {@Form}\n" +
                        "  Headers: {@Headers}\n" +
                        "  Cookies: {@Cookies}",
                        Request.Method, Request.Url.ToString(), Request.UserHostAddress, Request.Form, Request.Headers, Request.Cookies);

                    return null;
                };

                Get("/orders", args => GetOrders());
                Get("/v1/get_old_order", args => GetOldOrder());
                // This route runs the same handler as /v1/get_old_order.
                Get("/add_guest", args => GetOldOrder());
            }

            private object GetOrders()
            {
                try
                {
                    AuthCheck();

                    // Missing parameters fall back to values the filters below read as no
                    // restriction: Guid.Empty, MinValue and MaxValue. isClosed defaults to 0, so
                    // without it only orders with no CloseTime are returned; passing -1 lifts that
                    // filter.
                    var orderId = (Guid?) Request.Query.orderId ?? Guid.Empty;
                    var dateFrom = (DateTimeOffset?) Request.Query.dateFrom ?? DateTimeOffset.MinValue;
                    var dateTo = (DateTimeOffset?) Request.Query.dateTo ?? DateTimeOffset.MaxValue;
                    var isClosed = (int?) Request.Query.isClosed ?? 0;
                    var isBill = (int?) Request.Query.isBill ?? -1;

                    // Accepts -1, 0 and 1; for example, isClosed=1&isBill=0 keeps orders that have
                    // a CloseTime but no BillTime.
                    if (!new[] {-1, 0, 1}.Any(i => i == isClosed))
                        return Response.AsText("Value 'isClosed' is not correct[0,1].")
                            .WithStatusCode(HttpStatusCode.BadRequest);

                    if (!new[] {-1, 0, 1}.Any(i => i == isBill))
                        return Response.AsText("Value 'isBill' is not correct[0,1].")
                            .WithStatusCode(HttpStatusCode.BadRequest);

                    if (dateFrom > dateTo)
                        return Response.AsText("The 'dateFrom' cannot exceed the 'date_to'.")
                            .WithStatusCode(HttpStatusCode.BadRequest);

                    // Delivery orders are dropped first, and each later Where passes every order
                    // when its parameter holds the fallback value.
                    var orders = PluginContext.Operations.GetOrders(false, false).Where(order => !(order is IDeliveryOrder))
                        .Where(order => orderId == Guid.Empty || order.Id == orderId)
                        .Where(order => dateFrom == DateTimeOffset.MinValue || order.OpenTime >= dateFrom)
                        .Where(order => dateTo == DateTimeOffset.MaxValue || order.OpenTime <= dateTo)
                        .Where(order => isClosed == -1 ||
                                        isClosed == 1 && order.CloseTime != null ||
                                        isClosed == 0 && order.CloseTime == null)
                        .Where(order => isBill == -1 ||
                                        isBill == 1 && order.BillTime != null ||
                                        isBill == 0 && order.BillTime == null).ToList();

                    // Serialized as an object with status, count as a string, and the order list.
                    var json = new
                    {
                        status = "200", count = orders.Count().ToString(), orders
                    }.ToJson(Formatting.Indented);
                    return Response.AsText(json, "application/json; charset=utf-8")
                        .WithStatusCode(HttpStatusCode.OK);
                }
                catch (UnauthorizedAccessException e)
                {
                    return Response.AsText(e.Message)
                        .WithStatusCode(HttpStatusCode.Unauthorized);
                }
                catch (Exception e)
                {
                    Log.Error(e, e.Message);

                    return Response.AsText(e.Message)
                        .WithStatusCode(HttpStatusCode.InternalServerError);
                }
            }

            private object GetOldOrder()
            {
                try
                {
                    AuthCheck();

                    var orderId = (Guid?) Request.Query.orderId ?? Guid.Empty;
                    // orderNum falls back to -1 when absent, and both values go to GetPastOrder as
                    // they are.
                    var orderNum = (int?) Request.Query.orderNum ?? -1;

                    var json = PluginContext.Operations.GetPastOrder(orderId, orderNum).ToJson(Formatting.Indented);
                    return Response.AsText(json, "application/json; charset=utf-8")
                        .WithStatusCode(HttpStatusCode.OK);
                }
                catch (UnauthorizedAccessException e)
                {
                    return Response.AsText(e.Message)
                        .WithStatusCode(HttpStatusCode.Unauthorized);
                }
                catch (Exception e)
                {
                    Log.Error(e, e.Message);

                    return Response.AsText(e.Message)
                        .WithStatusCode(HttpStatusCode.InternalServerError);
                }
            }
        }
    }
}
