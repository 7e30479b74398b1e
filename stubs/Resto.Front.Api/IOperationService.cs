// Часть заглушки API iikoFront (Resto.Front.Api): только то, что вызывает плагин.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.ProductStocks;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>
    /// Операции над заказами и справочниками iikoFront.
    /// </summary>
    public interface IOperationService
    {
        #region Messages and buttons

        void AddNotificationMessage(string message, string source, TimeSpan? timeout = null);

        void AddErrorMessage(string message, string source, TimeSpan? timeout = null);

        void AddWarningMessage(string message, string source, TimeSpan? timeout = null);

        IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager viewManager, IReceiptPrinter printer)> callback);

        IDisposable AddButtonToOrderEditScreen(string caption, Action<(IOrder order, IOperationService os, IViewManager vm)> callback);

        bool TryEditCurrentOrder(Action<(IOrder order, IOperationService os, IViewManager vm)> callback);

        IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor, bool isSilent);

        #endregion

        #region Reference data

        ICredentials AuthenticateByPin(string pin);

        IReadOnlyList<IUser> GetUsers();

        IReadOnlyList<IProduct> GetAllProducts();

        IReadOnlyList<IPaymentType> GetPaymentTypes();

        IReadOnlyList<ITable> GetTables();

        IReadOnlyList<IRestaurantSection> GetRestaurantSections();

        ITerminalsGroup GetHostTerminalsGroup();

        IReadOnlyList<IProductStocksList> GetProductStocksLists();

        IClient GetClientById(Guid clientId);

        IClient TryGetClientByPhone(ICredentials credentials, string phone);

        #endregion

        #region Orders

        IReadOnlyList<IOrder> GetOrders(bool includeClosedOrders = true, bool includeDivisionOrders = true);

        IOrder GetOrderById(Guid orderId);

        IOrder GetPastOrder(Guid orderId, int orderNumber);

        IEditSession CreateEditSession();

        ISubmittedEntities SubmitChanges(ICredentials credentials, IEditSession editSession);

        void AddOrderGuest(Guid guestId, string guestName, IOrder order, ICredentials credentials);

        void DeleteOrderGuest(IOrder order, IOrderGuestItem guest, ICredentials credentials);

        void AddClientToOrder(ICredentials credentials, IOrder order, IClient client);

        string TryGetOrderExternalDataByKey(IOrder order, string key);

        void PrintOrderItems(ICredentials credentials, IOrder order, IEnumerable<IOrderCookingItem> items);

        void StartProductsCooking(ICredentials credentials, IOrder order, IEnumerable<IOrderCookingItem> items);

        void PrintBillCheque(ICredentials credentials, IOrder order);

        void PayOrder(ICredentials credentials, IOrder order);

        #endregion

        #region Payments

        IPaymentItem AddPaymentItem(decimal sum, IPaymentItemAdditionalData additionalData, IPaymentType paymentType, IOrder order, ICredentials credentials);

        IPaymentItem AddExternalPaymentItem(decimal sum, bool isProcessed, IPaymentItemAdditionalData additionalData, IPaymentDataContext context, IPaymentType paymentType, IOrder order, ICredentials credentials);

        void ChangePaymentItemSum(decimal sum, decimal? tipsSum, decimal? changeSum, IPaymentItem paymentItem, IOrder order, ICredentials credentials);

        void ProcessPrepay(ICredentials credentials, IOrder order, IPaymentItem paymentItem, IUser cashier, IPaymentDataContext context);

        #endregion

        #region Kitchen

        IReadOnlyList<IKitchenOrder> GetKitchenOrders();

        void ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder kitchenOrder, IEnumerable<IKitchenOrderItem> items, IEnumerable<IKitchenOrderModifierItem> modifiers, KitchenOrderItemProcessingStatus status);

        #endregion
    }

    /// <summary>
    /// Процессор оплаты внешней платёжной системы.
    /// </summary>
    public interface IPaymentProcessor
    {
        string PaymentSystemKey { get; }

        string PaymentSystemName { get; }

        void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operations, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
    }
}
