// Часть заглушки API iikoFront (Resto.Front.Api): только то, что вызывает плагин.
using System;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>
    /// События iikoFront.
    /// </summary>
    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }

        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }

        IObservable<(IOrder order, IUser cashier)> OrderStorned { get; }

        IObservable<(IReceiptPrinter printer, IViewManager viewManager)> CafeSessionClosing { get; }

        /// <summary>
        /// Переход на экран оплаты; подписчик отменяет его, выбросив OperationCanceledException.
        /// </summary>
        IObservable<(IOrder order, IUser cashier, IOperationService operationService, IViewManager viewManager)> NavigatingToPaymentScreen { get; }

        /// <summary>
        /// Печать кассового чека заказа: подписчики возвращают дополнения чека.
        /// </summary>
        IHandlers<Guid, CashCheque> CashChequePrinting { get; }
    }

    /// <summary>
    /// Обработчики события, которые возвращают хосту результат.
    /// </summary>
    public interface IHandlers<TArg, TResult>
    {
        IDisposable Subscribe(Func<TArg, TResult> handler);
    }
}
