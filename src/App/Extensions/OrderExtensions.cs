/*
 * Looks up the customer attached to an order through the plugin's global operations service.
 */
using System.Linq;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace TestPlugin.App.Extensions
{
    public static class OrderExtensions
    {
        public static IClient GetCustomer(this IOrder order)
        {
            // Only the first customer id is used, and an order with no customers returns null
            // without any lookup.
            if (order.CustomerIds.Any())
            {
                var customerId = order.CustomerIds.First();

                return PluginContext.Operations.GetClientById(
                    customerId);
            }

            return null;
        }
    }
}
