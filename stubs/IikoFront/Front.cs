// Заглушка iikoFront: хост плагина. Держит заказы в памяти, выполняет операции API,
// поднимает события, печатает сообщения и чеки, читает ответы диалогов со входа.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reflection;
using Awesome.Iiko.Pos;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.ProductStocks;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;

namespace IikoFront
{
    public class Front : IOperationService, INotificationService, IPluginIntegrationService, IViewManager, IServiceProvider, ILog, IReceiptPrinter, ILicensingService
    {
        #region Fields

        private readonly object _lock = new object();

        private readonly Restaurant _restaurant;

        private readonly string _configsPath;

        private readonly string _dataPath;

        private readonly TextWriter _output;

        private readonly User _cashier;

        private readonly List<Order> _orders = new List<Order>();

        private readonly List<KitchenOrder> _kitchenOrders = new List<KitchenOrder>();

        private readonly List<(string Caption, Action<(IViewManager, IReceiptPrinter)> Callback)> _menuButtons = new List<(string, Action<(IViewManager, IReceiptPrinter)>)>();

        private readonly List<(string Caption, Action<(IOrder, IOperationService, IViewManager)> Callback)> _editButtons = new List<(string, Action<(IOrder, IOperationService, IViewManager)>)>();

        private readonly Dictionary<PaymentType, IPaymentProcessor> _paymentSystems = new Dictionary<PaymentType, IPaymentProcessor>();

        private readonly Subject<EntityChangedEventArgs<IOrder>> _orderChanged = new Subject<EntityChangedEventArgs<IOrder>>();

        private readonly Subject<EntityChangedEventArgs<IDeliveryOrder>> _deliveryOrderChanged = new Subject<EntityChangedEventArgs<IDeliveryOrder>>();

        private readonly Subject<(IOrder, IUser)> _orderStorned = new Subject<(IOrder, IUser)>();

        private readonly Subject<(IReceiptPrinter, IViewManager)> _cafeSessionClosing = new Subject<(IReceiptPrinter, IViewManager)>();

        private readonly Subject<(IOrder, IUser, IOperationService, IViewManager)> _navigatingToPaymentScreen = new Subject<(IOrder, IUser, IOperationService, IViewManager)>();

        private readonly Handlers<Guid, CashCheque> _cashChequePrinting = new Handlers<Guid, CashCheque>();

        private IFrontPlugin _plugin;

        private Order _currentOrder;

        #endregion

        public Front(Restaurant restaurant, string folder, TextReader input, TextWriter output)
        {
            _restaurant = restaurant;
            _configsPath = Directory.CreateDirectory(Path.Combine(folder, "configs")).FullName;
            _dataPath = Directory.CreateDirectory(Path.Combine(folder, "data")).FullName;
            Input = input;
            _output = TextWriter.Synchronized(output);
            _cashier = restaurant.Users.First(user => user.Type == UserType.Staff);

            foreach (var wallet in restaurant.PosWallets)
            {
                IikoPosClientBuilder.WalletLimits[wallet.Key] = wallet.Value;
            }
        }

        /// <summary>
        /// Вход, с которого читаются ответы диалогов.
        /// </summary>
        public TextReader Input { get; set; }

        #region Plugin and commands

        /// <summary>
        /// Задаёт контекст API и создаёт класс плагина из его сборки.
        /// </summary>
        public void Start(Assembly pluginAssembly)
        {
            Resto.Front.Api.PluginContext.Log = this;
            Resto.Front.Api.PluginContext.Operations = this;
            Resto.Front.Api.PluginContext.Notifications = this;
            Resto.Front.Api.PluginContext.Integration = this;
            Resto.Front.Api.PluginContext.Services = this;
            Resto.Front.Api.PluginContext.Licensing = this;

            Type[] types;

            try
            {
                types = pluginAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Типы, которые не загружаются (окна WPF под Mono), пропускаются.
                types = e.Types.Where(type => type != null).ToArray();
            }

            var pluginType = types.First(type => type.IsClass && type.GetInterfaces().Contains(typeof(IFrontPlugin)));
            _plugin = (IFrontPlugin) Activator.CreateInstance(pluginType);
            Print($"Плагин {pluginType.FullName} запущен.");
        }

        public void Stop()
        {
            _plugin.Dispose();
            Print("Плагин остановлен.");
        }

        /// <summary>
        /// Выполняет команду кассира.
        /// </summary>
        public void Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;

            try
            {
                switch (parts[0])
                {
                    case "menu":
                        Press(_menuButtons, argument, callback => callback((this, this)));
                        break;
                    case "edit":
                        var order = CurrentOrder();
                        Press(_editButtons, argument, callback => callback((order, this, this)));
                        break;
                    case "order":
                        var table = GetTables().Cast<Table>().First(item => item.Number == int.Parse(argument));
                        OpenInEditScreen(new Order { Id = Guid.NewGuid() }, table);
                        break;
                    case "delivery":
                        OpenInEditScreen(new DeliveryOrder { Id = Guid.NewGuid() }, null);
                        break;
                    case "open":
                        _currentOrder = _orders.First(item => item.Number == int.Parse(argument));
                        PrintOrder(_currentOrder);
                        break;
                    case "add":
                        var product = _restaurant.Products.First(item => item.Name == argument);
                        AddProduct(CurrentOrder().Id, CurrentOrder().Guests.First().Id, product, 1);
                        break;
                    case "orders":
                        _orders.ToList().ForEach(PrintOrder);
                        break;
                    case "pay":
                        Pay(argument);
                        break;
                    case "storno":
                        Storno(int.Parse(argument));
                        break;
                    case "kitchen":
                        PrintKitchenOrders();
                        break;
                    case "close-session":
                        _cafeSessionClosing.OnNext((this, this));
                        Print("Кассовая смена закрыта.");
                        break;
                    default:
                        Print("Команды: menu [КНОПКА], order СТОЛ, delivery, open НОМЕР, edit [КНОПКА], add ПРОДУКТ, orders, pay ТИП, storno НОМЕР, kitchen, close-session, quit");
                        break;
                }
            }
            catch (Exception e)
            {
                Print($"Ошибка: {e.GetType().Name}: {e.Message}");
            }
        }

        private void Press<T>(List<(string Caption, T Callback)> buttons, string caption, Action<T> press)
        {
            if (caption.Length == 0)
            {
                buttons.ToList().ForEach(button => Print($"[{button.Caption}]"));
                return;
            }

            var found = buttons.ToList().First(button => button.Caption == caption);

            try
            {
                press(found.Callback);
            }
            catch (Exception e)
            {
                Print($"Ошибка плагина: {e.GetType().Name}: {e.Message}");
            }
        }

        private Order CurrentOrder()
        {
            return _currentOrder ?? throw new InvalidOperationException("Нет открытого заказа.");
        }

        private void OpenInEditScreen(Order order, Table table)
        {
            Open(order, table);
            AddGuest(order.Id, Guid.NewGuid(), "Гость 1");
            _currentOrder = order;
            PrintOrder(order);
        }

        /// <summary>
        /// Переход на экран оплаты, оплата остатка суммы указанным типом и закрытие заказа.
        /// </summary>
        private void Pay(string paymentTypeName)
        {
            var order = CurrentOrder();
            var paymentType = GetPaymentTypes().First(item => item.Name.Equals(paymentTypeName, StringComparison.OrdinalIgnoreCase));

            try
            {
                _navigatingToPaymentScreen.OnNext((order, _cashier, this, this));
            }
            catch (OperationCanceledException e)
            {
                Print($"Переход на экран оплаты отменён: {e.Message}");
                return;
            }

            var sumLeft = order.ResultSum - order.Payments.Sum(item => item.Sum);

            if (sumLeft > 0)
            {
                AddPaymentItem(sumLeft, null, paymentType, order, _cashier);
            }

            PayOrder(_cashier, order);
        }

        private void Storno(int number)
        {
            lock (_lock)
            {
                var order = _orders.First(item => item.Number == number && item.Status == OrderStatus.Closed);
                order.Status = OrderStatus.Deleted;
                _orderStorned.OnNext((order, _cashier));
                Changed(order);
                Print($"Заказ №{number} отменён (сторно).");
            }
        }

        private void PrintOrder(Order order)
        {
            var table = (order.Table as Table)?.Number.ToString() ?? "доставка";
            Print($"Заказ №{order.Number} [{order.Status}] стол {table}, сумма {order.ResultSum:0.00}");

            foreach (var guest in order.Guests)
            {
                var items = order.Items.Where(item => item.GuestId == guest.Id)
                    .Select(item => $"{item.Product.Name} x{item.Amount} [{item.Status}]");
                Print($"  {guest.Name}: {string.Join(", ", items)}");
            }

            foreach (var payment in order.Payments)
            {
                var credential = (payment.AdditionalData as IikoCard51PaymentItemAdditionalData)?.Credential;
                Print($"  Оплата: {payment.Type.Name} {payment.Sum:0.00}{(payment.IsPrepay ? " (предоплата)" : string.Empty)} {credential}");
            }

            foreach (var client in order.CustomerIds.Select(GetClientById).Cast<Client>())
            {
                Print($"  Клиент: {client.Name}");
            }

            foreach (var data in order.ExternalData)
            {
                Print($"  Внешние данные: {data.Key} = {data.Value}");
            }
        }

        private void PrintKitchenOrders()
        {
            foreach (var kitchenOrder in GetKitchenOrders().Cast<KitchenOrder>())
            {
                Print($"Кухонный заказ заказа №{GetOrderById(kitchenOrder.BaseOrderId).Number}:");
                kitchenOrder.Items.ForEach(item => Print($"  {item.ProductName} x{item.Amount}: {item.ProcessingStatus}"));
            }
        }

        private void Print(string text)
        {
            _output.WriteLine(text);
        }

        #endregion

        #region Changes of orders

        private Order Find(Guid orderId)
        {
            lock (_lock)
            {
                return _orders.FirstOrDefault(item => item.Id == orderId)
                       ?? throw new EntityNotFoundException($"Заказ {orderId} не найден.");
            }
        }

        /// <summary>
        /// Сообщает подписчикам о заказе в его текущем виде.
        /// </summary>
        private void Changed(Order order)
        {
            _orderChanged.OnNext(new EntityChangedEventArgs<IOrder>(order));

            if (order is DeliveryOrder deliveryOrder)
            {
                _deliveryOrderChanged.OnNext(new EntityChangedEventArgs<IDeliveryOrder>(deliveryOrder));
            }
        }

        private void Change(Guid orderId, Action<Order> change)
        {
            lock (_lock)
            {
                var order = Find(orderId);
                change(order);
                Changed(order);
            }
        }

        private void Open(Order order, ITable table)
        {
            lock (_lock)
            {
                order.Number = _orders.Count + 1;
                order.Status = OrderStatus.New;
                order.OpenTime = DateTime.Now;
                order.Table = table;
                _orders.Add(order);
                Changed(order);
            }
        }

        private void AddGuest(Guid orderId, Guid guestId, string name)
        {
            Change(orderId, order => order.Guests.Add(new Guest { Id = guestId, Name = name }));
        }

        private void AddProduct(Guid orderId, Guid guestId, Product product, decimal amount)
        {
            Change(orderId, order => order.Items.Add(new OrderItem { GuestId = guestId, Product = product, Amount = amount }));
        }

        #endregion

        #region IOperationService

        public void AddNotificationMessage(string message, string source, TimeSpan? timeout = null)
        {
            Print($"[{source}] Уведомление: {message}");
        }

        public void AddErrorMessage(string message, string source, TimeSpan? timeout = null)
        {
            Print($"[{source}] Ошибка: {message}");
        }

        public void AddWarningMessage(string message, string source, TimeSpan? timeout = null)
        {
            Print($"[{source}] Предупреждение: {message}");
        }

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager viewManager, IReceiptPrinter printer)> callback)
        {
            return AddButton(_menuButtons, (caption, callback));
        }

        public IDisposable AddButtonToOrderEditScreen(string caption, Action<(IOrder order, IOperationService os, IViewManager vm)> callback)
        {
            return AddButton(_editButtons, (caption, callback));
        }

        private IDisposable AddButton<T>(List<T> buttons, T button)
        {
            lock (_lock)
            {
                buttons.Add(button);
            }

            return Disposable.Create(() =>
            {
                lock (_lock)
                {
                    buttons.Remove(button);
                }
            });
        }

        public bool TryEditCurrentOrder(Action<(IOrder order, IOperationService os, IViewManager vm)> callback)
        {
            var order = _currentOrder;

            if (order == null)
            {
                return false;
            }

            callback((order, this, this));
            return true;
        }

        public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor, bool isSilent)
        {
            var paymentType = new PaymentType { Name = paymentProcessor.PaymentSystemName, Kind = PaymentTypeKind.External };

            lock (_lock)
            {
                _paymentSystems.Add(paymentType, paymentProcessor);
            }

            return Disposable.Create(() =>
            {
                lock (_lock)
                {
                    _paymentSystems.Remove(paymentType);
                }
            });
        }

        public ICredentials AuthenticateByPin(string pin)
        {
            return _restaurant.Users.FirstOrDefault(user => user.Pin == pin)
                   ?? throw new EntityNotFoundException("Пользователь с таким PIN-кодом не найден.");
        }

        public IReadOnlyList<IUser> GetUsers() => _restaurant.Users;

        public IReadOnlyList<IProduct> GetAllProducts() => _restaurant.Products;

        public IReadOnlyList<IPaymentType> GetPaymentTypes()
        {
            lock (_lock)
            {
                return _restaurant.PaymentTypes.Concat(_paymentSystems.Keys).ToList();
            }
        }

        public IReadOnlyList<ITable> GetTables() => _restaurant.Sections.SelectMany(section => section.Tables).ToList();

        public IReadOnlyList<IRestaurantSection> GetRestaurantSections() => _restaurant.Sections;

        public ITerminalsGroup GetHostTerminalsGroup() => _restaurant.TerminalsGroup;

        public IReadOnlyList<IProductStocksList> GetProductStocksLists() => _restaurant.ProductStocksLists;

        public IClient GetClientById(Guid clientId)
        {
            lock (_lock)
            {
                return _restaurant.Clients.FirstOrDefault(client => client.Id == clientId)
                       ?? throw new EntityNotFoundException($"Клиент {clientId} не найден.");
            }
        }

        public IClient TryGetClientByPhone(ICredentials credentials, string phone)
        {
            lock (_lock)
            {
                return _restaurant.Clients.FirstOrDefault(client => client.Phones.Any(item => item.PhoneValue == phone));
            }
        }

        public IReadOnlyList<IOrder> GetOrders(bool includeClosedOrders = true, bool includeDivisionOrders = true)
        {
            lock (_lock)
            {
                return _orders.Where(order => includeClosedOrders || order.Status != OrderStatus.Closed).ToList();
            }
        }

        public IOrder GetOrderById(Guid orderId) => Find(orderId);

        public IOrder GetPastOrder(Guid orderId, int orderNumber)
        {
            lock (_lock)
            {
                var closedOrders = _orders.Where(order => order.Status == OrderStatus.Closed).ToList();

                return closedOrders.FirstOrDefault(order => order.Id == orderId)
                       ?? closedOrders.FirstOrDefault(order => order.Number == orderNumber)
                       ?? throw new EntityNotFoundException($"Закрытый заказ {orderId} (№{orderNumber}) не найден.");
            }
        }

        public IEditSession CreateEditSession() => new EditSession(this);

        public ISubmittedEntities SubmitChanges(ICredentials credentials, IEditSession editSession)
        {
            var session = (EditSession) editSession;

            lock (_lock)
            {
                session.Changes.ForEach(change => change());
            }

            return session;
        }

        public void AddOrderGuest(Guid guestId, string guestName, IOrder order, ICredentials credentials)
        {
            AddGuest(order.Id, guestId, guestName);
        }

        public void DeleteOrderGuest(IOrder order, IOrderGuestItem guest, ICredentials credentials)
        {
            Change(order.Id, item =>
            {
                item.Guests.RemoveAll(orderGuest => orderGuest.Id == guest.Id);
                item.Items.RemoveAll(orderItem => orderItem.GuestId == guest.Id);
            });
        }

        public void AddClientToOrder(ICredentials credentials, IOrder order, IClient client)
        {
            var clientId = (client as Client)?.Id ?? throw new ArgumentNullException(nameof(client));
            Change(order.Id, item => item.CustomerIds.Add(clientId));
        }

        public string TryGetOrderExternalDataByKey(IOrder order, string key)
        {
            Find(order.Id).ExternalData.TryGetValue(key, out var value);
            return value;
        }

        public void PrintOrderItems(ICredentials credentials, IOrder order, IEnumerable<IOrderCookingItem> items)
        {
            Change(order.Id, item =>
            {
                var kitchenOrder = _kitchenOrders.FirstOrDefault(kitchen => kitchen.BaseOrderId == item.Id);

                if (kitchenOrder == null)
                {
                    kitchenOrder = new KitchenOrder { BaseOrderId = item.Id };
                    _kitchenOrders.Add(kitchenOrder);
                }

                foreach (var orderItem in items.Cast<OrderItem>())
                {
                    orderItem.Status = OrderItemStatus.Printed;
                    orderItem.PrintTime = DateTime.Now;
                    kitchenOrder.Items.Add(new KitchenOrderItem { ProductName = orderItem.Product.Name, Amount = orderItem.Amount });
                }
            });
        }

        public void StartProductsCooking(ICredentials credentials, IOrder order, IEnumerable<IOrderCookingItem> items)
        {
            Change(order.Id, item => items.Cast<OrderItem>().ToList().ForEach(orderItem => orderItem.CookingStartTime = DateTime.Now));
        }

        public void PrintBillCheque(ICredentials credentials, IOrder order)
        {
            Change(order.Id, item =>
            {
                item.Status = OrderStatus.Bill;
                item.BillTime = DateTime.Now;
                Print($"Пречек заказа №{item.Number}: {item.ResultSum:0.00}");
            });
        }

        /// <summary>
        /// Печатает кассовый чек с дополнениями подписчиков CashChequePrinting и закрывает заказ.
        /// </summary>
        public void PayOrder(ICredentials credentials, IOrder order)
        {
            Change(order.Id, item =>
            {
                Print($"Кассовый чек заказа №{item.Number}");
                item.Items.ForEach(orderItem => Print($"  {orderItem.Product.Name} x{orderItem.Amount} = {orderItem.Product.Price * orderItem.Amount:0.00}"));
                item.Payments.ForEach(payment => Print($"  {payment.Type.Name}: {payment.Sum:0.00}"));
                Print($"  Итого: {item.ResultSum:0.00}");

                foreach (var cheque in _cashChequePrinting.Invoke(item.Id).Where(cheque => cheque?.AfterCheque != null))
                {
                    Print($"  {cheque.AfterCheque}");
                }

                item.Status = OrderStatus.Closed;
                item.CloseTime = DateTime.Now;
            });
        }

        public IPaymentItem AddPaymentItem(decimal sum, IPaymentItemAdditionalData additionalData, IPaymentType paymentType, IOrder order, ICredentials credentials)
        {
            lock (_lock)
            {
                var paymentItem = new PaymentItem { Type = paymentType, Sum = sum, AdditionalData = additionalData };
                Change(order.Id, item => item.Payments.Add(paymentItem));

                if (paymentType is PaymentType type && _paymentSystems.TryGetValue(type, out var processor))
                {
                    processor.OnPaymentAdded(Find(order.Id), paymentItem, _cashier, this, this, this, null);
                }

                return paymentItem;
            }
        }

        public IPaymentItem AddExternalPaymentItem(decimal sum, bool isProcessed, IPaymentItemAdditionalData additionalData, IPaymentDataContext context, IPaymentType paymentType, IOrder order, ICredentials credentials)
        {
            var paymentItem = new PaymentItem { Type = paymentType, Sum = sum, IsProcessed = isProcessed, AdditionalData = additionalData };
            Change(order.Id, item => item.Payments.Add(paymentItem));
            return paymentItem;
        }

        public void ChangePaymentItemSum(decimal sum, decimal? tipsSum, decimal? changeSum, IPaymentItem paymentItem, IOrder order, ICredentials credentials)
        {
            Change(order.Id, item => item.Payments.First(payment => payment == paymentItem).Sum = sum);
        }

        public void ProcessPrepay(ICredentials credentials, IOrder order, IPaymentItem paymentItem, IUser cashier, IPaymentDataContext context)
        {
            Change(order.Id, item =>
            {
                var payment = item.Payments.First(prepay => prepay == paymentItem);
                payment.IsPrepay = true;
                payment.IsProcessed = true;
            });
        }

        public IReadOnlyList<IKitchenOrder> GetKitchenOrders()
        {
            lock (_lock)
            {
                return _kitchenOrders.ToList();
            }
        }

        public void ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder kitchenOrder, IEnumerable<IKitchenOrderItem> items, IEnumerable<IKitchenOrderModifierItem> modifiers, KitchenOrderItemProcessingStatus status)
        {
            lock (_lock)
            {
                items.Cast<KitchenOrderItem>().ToList().ForEach(item => item.ProcessingStatus = status);
            }
        }

        #endregion

        #region INotificationService

        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => _orderChanged;

        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged => _deliveryOrderChanged;

        public IObservable<(IOrder order, IUser cashier)> OrderStorned => _orderStorned;

        public IObservable<(IReceiptPrinter printer, IViewManager viewManager)> CafeSessionClosing => _cafeSessionClosing;

        public IObservable<(IOrder order, IUser cashier, IOperationService operationService, IViewManager viewManager)> NavigatingToPaymentScreen => _navigatingToPaymentScreen;

        public IHandlers<Guid, CashCheque> CashChequePrinting => _cashChequePrinting;

        private class Handlers<TArg, TResult> : IHandlers<TArg, TResult>
        {
            private readonly List<Func<TArg, TResult>> _handlers = new List<Func<TArg, TResult>>();

            public IDisposable Subscribe(Func<TArg, TResult> handler)
            {
                lock (_handlers)
                {
                    _handlers.Add(handler);
                }

                return Disposable.Create(() =>
                {
                    lock (_handlers)
                    {
                        _handlers.Remove(handler);
                    }
                });
            }

            public List<TResult> Invoke(TArg arg)
            {
                lock (_handlers)
                {
                    return _handlers.ToList().Select(handler => handler(arg)).ToList();
                }
            }
        }

        #endregion

        #region IPluginIntegrationService, IViewManager, IServiceProvider

        public string GetConfigsDirectoryPath() => _configsPath;

        public string GetDataStorageDirectoryPath() => _dataPath;

        public string ShowKeyboard(string title, string initialText, bool allowEmptyText)
        {
            Print($"{title}:");
            return Input.ReadLine() ?? initialText;
        }

        public int ShowChooserPopup(string title, IReadOnlyList<string> items, int selectedIndex, ButtonWidth buttonWidth)
        {
            Print($"{title}:");

            for (var i = 0; i < items.Count; i++)
            {
                Print($"  {i + 1}. {items[i]}");
            }

            return int.TryParse(Input.ReadLine(), out var number) && number >= 1 && number <= items.Count ? number - 1 : -1;
        }

        public bool ShowYesNoPopup(string title, string message)
        {
            Print($"{title} {message} (y/n)");
            return Input.ReadLine()?.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase) ?? false;
        }

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

        #endregion

        /// <summary>
        /// Сессия редактирования: изменения копятся и применяются хостом при SubmitChanges.
        /// </summary>
        private class EditSession : IEditSession, ISubmittedEntities
        {
            private readonly Front _front;

            public EditSession(Front front)
            {
                _front = front;
            }

            public List<Action> Changes { get; } = new List<Action>();

            public INewOrderStub CreateOrder(ITable table)
            {
                var order = new Order { Id = Guid.NewGuid() };
                Changes.Add(() => _front.Open(order, table));
                return order;
            }

            public void AddOrderGuest(string name, IOrderStub order)
            {
                Changes.Add(() => _front.AddGuest(order.Id, Guid.NewGuid(), name));
            }

            public void AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, IOrderGuestItem guest, IProductSize size = null)
            {
                Changes.Add(() => _front.AddProduct(order.Id, guest.Id, (Product) product, amount));
            }

            public void AddOrderExternalData(string key, string value, bool isPublic, IOrderStub order)
            {
                Changes.Add(() => _front.Change(order.Id, item => item.ExternalData[key] = value));
            }

            public void CreateClient(Guid id, string name, IEnumerable<PhoneDto> phones, string cardNumber, DateTime dateCreated)
            {
                Changes.Add(() => _front._restaurant.Clients.Add(new Client { Id = id, Name = name, Phones = phones.ToList() }));
            }

            public IOrder Get(INewOrderStub stub) => _front.GetOrderById(stub.Id);
        }
    }
}
