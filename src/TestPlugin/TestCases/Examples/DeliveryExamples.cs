using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace TestPlugin.TestCases.Examples
{
    public static class DeliveryExamples
    {
        /// <summary>
        /// Отлов перехода из статуса "Ожидается" и "Подтвержден" в статус "Готовится"
        /// </summary>
        /// <param name="subscriptions"></param>
        public static void CatchingTransferDeliveryOrderToTimeToCookStatus(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(Observable.Select(PluginContext.Notifications.DeliveryOrderChanged, item => item.Entity)
                .Subscribe((IDeliveryOrder order) =>
                {
                    // заглушка
                }));
        }
    }
}
