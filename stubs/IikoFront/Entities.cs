// Часть заглушки iikoFront: ресторан из файла данных и сущности, которые хост держит в памяти.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Awesome.Iiko.Pos.Models;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.ProductStocks;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;

namespace IikoFront
{
    /// <summary>
    /// Ресторан из файла данных.
    /// </summary>
    public class Restaurant
    {
        public TerminalsGroup TerminalsGroup { get; set; }

        public List<RestaurantSection> Sections { get; set; }

        public List<Product> Products { get; set; }

        public List<PaymentType> PaymentTypes { get; set; }

        public List<User> Users { get; set; }

        public List<Client> Clients { get; set; }

        public List<ProductStocksList> ProductStocksLists { get; set; }

        /// <summary>
        /// Лимиты кошельков внешнего POS-сервера по идентификатору кошелька.
        /// </summary>
        public Dictionary<Guid, PaymentLimit> PosWallets { get; set; }

        public static Restaurant Load(string path)
        {
            var restaurant = JsonConvert.DeserializeObject<Restaurant>(File.ReadAllText(path));

            foreach (var section in restaurant.Sections)
            {
                section.TerminalsGroup = restaurant.TerminalsGroup;
                section.Tables.ForEach(table => table.RestaurantSection = section);
            }

            return restaurant;
        }
    }

    public class TerminalsGroup : ITerminalsGroup
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }
    }

    public class RestaurantSection : IRestaurantSection
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public ITerminalsGroup TerminalsGroup { get; set; }

        public List<Table> Tables { get; set; }

        /// <summary>
        /// Столы читаются из файла данных, но не пишутся: стол ссылается на свой зал.
        /// </summary>
        public bool ShouldSerializeTables() => false;
    }

    public class Table : ITable
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public int Number { get; set; }

        public IRestaurantSection RestaurantSection { get; set; }
    }

    public class Product : IProduct
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public decimal Price { get; set; }
    }

    public class PaymentType : IPaymentType
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public PaymentTypeKind Kind { get; set; }
    }

    public class User : IUser, ICredentials
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public string Pin { get; set; }

        public UserType Type { get; set; }

        public bool ShouldSerializePin() => false;
    }

    public class Client : IClient
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public List<PhoneDto> Phones { get; set; } = new List<PhoneDto>();

        public IReadOnlyList<EmailDto> Emails { get; set; } = new List<EmailDto>();
    }

    public class ProductStocksList : IProductStocksList
    {
        public string Name { get; set; }

        /// <summary>
        /// Остатки по названию продукта.
        /// </summary>
        public Dictionary<string, decimal> Stocks { get; set; }

        public override string ToString() => $"{Name}: {string.Join(", ", Stocks.Select(stock => $"{stock.Key} {stock.Value}"))}";
    }

    public class Order : IOrder, INewOrderStub
    {
        public Guid Id { get; set; }

        public int Number { get; set; }

        public OrderStatus Status { get; set; }

        public DateTime OpenTime { get; set; }

        public DateTime? BillTime { get; set; }

        public DateTime? CloseTime { get; set; }

        public ITable Table { get; set; }

        public decimal FullSum => Items.Sum(item => item.Product.Price * item.Amount);

        public decimal ResultSum => FullSum;

        public List<Guid> CustomerIds { get; } = new List<Guid>();

        public List<Guest> Guests { get; } = new List<Guest>();

        public List<OrderItem> Items { get; } = new List<OrderItem>();

        public List<PaymentItem> Payments { get; } = new List<PaymentItem>();

        public Dictionary<string, string> ExternalData { get; } = new Dictionary<string, string>();

        IReadOnlyList<Guid> IOrder.CustomerIds => CustomerIds;

        IReadOnlyList<IOrderGuestItem> IOrder.Guests => Guests;

        IReadOnlyList<IOrderCookingItem> IOrder.Items => Items;

        IReadOnlyList<IPaymentItem> IOrder.Payments => Payments;
    }

    public class DeliveryOrder : Order, IDeliveryOrder
    {
    }

    public class Guest : IOrderGuestItem
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public class OrderItem : IOrderCookingItem
    {
        public Guid GuestId { get; set; }

        public Product Product { get; set; }

        public decimal Amount { get; set; }

        public OrderItemStatus Status { get; set; }

        public DateTime? PrintTime { get; set; }

        public DateTime? CookingStartTime { get; set; }
    }

    public class PaymentItem : IPaymentItem
    {
        public IPaymentType Type { get; set; }

        public decimal Sum { get; set; }

        public bool IsProcessed { get; set; }

        public bool IsPrepay { get; set; }

        public IPaymentItemAdditionalData AdditionalData { get; set; }
    }

    public class KitchenOrder : IKitchenOrder
    {
        public Guid BaseOrderId { get; set; }

        public List<KitchenOrderItem> Items { get; } = new List<KitchenOrderItem>();

        IReadOnlyList<IKitchenOrderItem> IKitchenOrder.Items => Items;
    }

    public class KitchenOrderItem : IKitchenOrderItem
    {
        public string ProductName { get; set; }

        public decimal Amount { get; set; }

        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }
    }
}
