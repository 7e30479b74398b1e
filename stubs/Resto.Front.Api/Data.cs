// Часть заглушки API iikoFront (Resto.Front.Api): только то, что вызывает плагин.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Editors;

namespace Resto.Front.Api.Data.Common
{
    /// <summary>
    /// Изменение сущности: сущность в её текущем виде.
    /// </summary>
    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity)
        {
            Entity = entity;
        }

        public T Entity { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        Deleted
    }

    public enum OrderItemStatus
    {
        Added,
        Printed
    }

    public interface IOrder : IOrderStub
    {
        int Number { get; }

        OrderStatus Status { get; }

        DateTime OpenTime { get; }

        DateTime? BillTime { get; }

        DateTime? CloseTime { get; }

        decimal FullSum { get; }

        decimal ResultSum { get; }

        IReadOnlyList<Guid> CustomerIds { get; }

        IReadOnlyList<IOrderGuestItem> Guests { get; }

        IReadOnlyList<IOrderCookingItem> Items { get; }

        IReadOnlyList<IPaymentItem> Payments { get; }
    }

    public interface IDeliveryOrder : IOrder
    {
    }

    public interface IOrderGuestItem
    {
        Guid Id { get; }

        string Name { get; }
    }

    public interface IOrderCookingItem
    {
        OrderItemStatus Status { get; }

        DateTime? PrintTime { get; }

        DateTime? CookingStartTime { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public interface IProduct
    {
        string Name { get; }
    }

    public interface IProductSize
    {
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public interface IClient
    {
        IReadOnlyList<EmailDto> Emails { get; }
    }

    public class EmailDto
    {
        public string Value { get; set; }

        public bool IsMain { get; set; }
    }

    public class PhoneDto
    {
        public string PhoneValue { get; set; }

        public bool IsMain { get; set; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface ITerminalsGroup
    {
        Guid Id { get; }
    }

    public interface IRestaurantSection
    {
        ITerminalsGroup TerminalsGroup { get; }
    }

    public interface ITable
    {
        IRestaurantSection RestaurantSection { get; }
    }

    public interface IPointOfSale
    {
    }
}

namespace Resto.Front.Api.Data.Security
{
    public enum UserType
    {
        Staff,
        Client
    }

    public interface ICredentials
    {
    }

    public interface IUser
    {
        UserType Type { get; }
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public enum PaymentTypeKind
    {
        Cash,
        Card,
        IikoCard,
        External
    }

    public interface IPaymentType
    {
        Guid Id { get; }

        string Name { get; }

        PaymentTypeKind Kind { get; }
    }

    public interface IPaymentItem
    {
        IPaymentType Type { get; }
    }

    public interface IPaymentDataContext
    {
    }

    public interface IPaymentItemAdditionalData
    {
    }

    public enum IikoCard51SearchScope
    {
        Global
    }

    /// <summary>
    /// Данные оплаты iikoCard: идентификатор гостя и область его поиска.
    /// </summary>
    public class IikoCard51PaymentItemAdditionalData : IPaymentItemAdditionalData
    {
        public string Credential { get; set; }

        public IikoCard51SearchScope SearchScope { get; set; }
    }
}

namespace Resto.Front.Api.Data.Kitchen
{
    public enum KitchenOrderItemProcessingStatus
    {
        Idle,
        Processing1,
        Processing2,
        Processing3,
        Processing4,
        Processed,
        Served
    }

    public interface IKitchenOrder
    {
        Guid BaseOrderId { get; }

        IReadOnlyList<IKitchenOrderItem> Items { get; }
    }

    public interface IKitchenOrderItem
    {
    }

    public interface IKitchenOrderModifierItem
    {
    }
}

namespace Resto.Front.Api.Data.ProductStocks
{
    public interface IProductStocksList
    {
    }
}

namespace Resto.Front.Api.Data.Cheques
{
    /// <summary>
    /// Дополнения кассового чека.
    /// </summary>
    public class CashCheque
    {
        public XElement AfterCheque { get; set; }
    }
}

namespace Resto.Front.Api.Editors
{
    /// <summary>
    /// Заказ или заготовка заказа, созданного в сессии редактирования.
    /// </summary>
    public interface IOrderStub
    {
        Guid Id { get; }
    }

    public interface INewOrderStub : IOrderStub
    {
    }

    /// <summary>
    /// Сессия редактирования: изменения применяются при SubmitChanges в порядке добавления.
    /// </summary>
    public interface IEditSession
    {
        INewOrderStub CreateOrder(ITable table);

        void AddOrderGuest(string name, IOrderStub order);

        void AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, Data.Orders.IOrderGuestItem guest, IProductSize size = null);

        void AddOrderExternalData(string key, string value, bool isPublic, IOrderStub order);

        void CreateClient(Guid id, string name, IEnumerable<Data.Brd.PhoneDto> phones, string cardNumber, DateTime dateCreated);
    }

    /// <summary>
    /// Результат применения сессии редактирования.
    /// </summary>
    public interface ISubmittedEntities
    {
        Data.Orders.IOrder Get(INewOrderStub stub);
    }
}

namespace Resto.Front.Api.UI
{
    public enum ButtonWidth
    {
        Short
    }

    /// <summary>
    /// Диалоги iikoFront.
    /// </summary>
    public interface IViewManager
    {
        string ShowKeyboard(string title, string initialText, bool allowEmptyText);

        int ShowChooserPopup(string title, IReadOnlyList<string> items, int selectedIndex, ButtonWidth buttonWidth);

        bool ShowYesNoPopup(string title, string message);
    }
}
