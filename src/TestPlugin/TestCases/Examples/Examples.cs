/*
 * Registers sample behaviour for an iiko Front plugin: buttons in the plugins menu and on the
 * order edit screen, plus subscriptions to order, delivery, cafe-session and payment-screen
 * notifications. Every registration method pushes the IDisposable returned by the API onto the
 * caller's stack, so the caller owns all registrations and unregisters them by disposing what it
 * popped. Menu handlers choose an open order through a chooser popup and then act through
 * PluginContext.Operations with PluginContext.Credentials. Order-edit handlers move onto a
 * thread-pool task and call TryEditCurrentOrder, which hands back the order and an operation
 * service. Those handlers apply their changes through an edit session that is then submitted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Awesome.Iiko.Pos;
using Awesome.Iiko.Pos.Models;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.UI;
using Serilog;
using TestPlugin.App.Extensions;

namespace TestPlugin.TestCases.Examples
{
    /// <summary>
    /// Groups the ET_5 menu buttons and the delivery logging, together with two chooser helpers
    /// that map a popup choice back to an order or a guest.
    /// </summary>
    public static class OldExamples
    {
        /// <summary>
        /// Registers four plugin-menu buttons that share one output folder and one serializer
        /// configuration: add a guest, delete a guest, export staff users, and export all products.
        /// Each handler catches any exception and shows its message as a 10-second error. A success
        /// shows a 2-second notification.
        /// </summary>
        public static void Check_ET_5(Stack<IDisposable> subscriptions)
        {
            var integration = PluginContext.Integration;
            var dataStorageDirectoryPath = integration.GetDataStorageDirectoryPath();
            // The export folder is the ET_5 subfolder of the plugin's data storage directory, and
            // both export buttons write into it.
            var checkETPath = Path.Combine(dataStorageDirectoryPath, "ET_5");

            // CreateDirectory does nothing when the folder already exists, so calling this method
            // again is harmless. The folder must exist before File.WriteAllText, which does not
            // create missing directories.
            Directory.CreateDirectory(checkETPath);
            
            Log.Information("Data storage directory path: {Path}", checkETPath);
            
            // Shared by both export buttons. Output is compact single-line JSON with null
            // properties kept. Reference loops are skipped instead of throwing, so API objects
            // that point back to their parents can still be serialized.
            var setting = new JsonSerializerSettings
                          {
                              Formatting = Formatting.None,
                              NullValueHandling = NullValueHandling.Include,
                              ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                              PreserveReferencesHandling = PreserveReferencesHandling.None,
                              ObjectCreationHandling = ObjectCreationHandling.Replace
                          };
            
            // The returned disposable is pushed so that disposing it removes this button from the
            // menu.
            subscriptions.Push(
                              PluginContext.Operations.AddButtonToPluginsMenu(
                                                                              "Добавить гостя",
                                                                              param =>
                                                                              {
                                                                                  try
                                                                                  {
                                                                                      // The user first picks an order in a popup. The
                                                                                      // guest is added to that order, not to any order
                                                                                      // currently open on screen.
                                                                                      IOrder order = GetOrder(param.viewManager);

                                                                                      // allowEmptyText is true, so an empty name is
                                                                                      // accepted and passed straight through as the guest
                                                                                      // name.
                                                                                      var name = param.viewManager.ShowKeyboard(
                                                                                                                                "Введите имя пользователя",
                                                                                                                                "",
                                                                                                                                allowEmptyText: true);

                                                                                      // A new Guid is generated on every press, so
                                                                                      // pressing twice with the same name adds two
                                                                                      // distinct guests.
                                                                                      PluginContext.Operations.AddOrderGuest(
                                                                                                                             guestId: Guid.NewGuid(),
                                                                                                                             guestName: name,
                                                                                                                             order: order,
                                                                                                                             PluginContext.Credentials);

                                                                                      PluginContext.Operations.AddNotificationMessage(
                                                                                           "Добавлен гость",
                                                                                           "Sample",
                                                                                           timeout: TimeSpan.FromSeconds(2));
                                                                                  }
                                                                                  catch (Exception e)
                                                                                  {
                                                                                      // Every failure inside the try block ends here,
                                                                                      // including failures from the popups, and only the
                                                                                      // exception message is shown.
                                                                                      PluginContext.Operations.AddErrorMessage(
                                                                                                                               e.Message,
                                                                                                                               "Sample",
                                                                                                                               timeout: TimeSpan.FromSeconds(10));
                                                                                  }
                                                                              }));

            
            subscriptions.Push(
                              PluginContext.Operations.AddButtonToPluginsMenu(
                                                                              "Удалить гостя",
                                                                              param =>
                                                                              {
                                                                                  try
                                                                                  {
                                                                                      // The order must be chosen before the guest, because
                                                                                      // GetGuest builds its list from this order's Guests.
                                                                                      IOrder order = GetOrder(param.viewManager);

                                                                                      IOrderGuestItem orderGuestItem = GetGuest(param.viewManager, order);

                                                                                      // Deletion is applied at once with the plugin
                                                                                      // credentials. No edit session is involved.
                                                                                      PluginContext.Operations.DeleteOrderGuest(
                                                                                          order,
                                                                                          orderGuestItem,
                                                                                          PluginContext.Credentials);

                                                                                      PluginContext.Operations.AddNotificationMessage(
                                                                                           "Гость удален",
                                                                                           "Sample",
                                                                                           timeout: TimeSpan.FromSeconds(2));
                                                                                  }
                                                                                  catch (Exception e)
                                                                                  {
                                                                                      PluginContext.Operations.AddErrorMessage(
                                                                                                                               e.Message,
                                                                                                                               "Sample",
                                                                                                                               timeout: TimeSpan.FromSeconds(10));
                                                                                  }
                                                                              }));

            
            subscriptions.Push(
                              PluginContext.Operations.AddButtonToPluginsMenu(
                                                                              "Выгрузить список офиков",
                                                                              param =>
                                                                              {
                                                                                  try
                                                                                  {
                                                                                      // GetUsers runs immediately, but the Staff filter is
                                                                                      // deferred and only runs when SerializeObject
                                                                                      // enumerates the sequence. Only users whose Type is
                                                                                      // Staff reach the file.
                                                                                      var users = PluginContext.Operations.GetUsers()
                                                                                                               .Where(item => item.Type == UserType.Staff);

                                                                                      // WriteAllText replaces the file on every press, so
                                                                                      // the file always holds the latest export only.
                                                                                      File.WriteAllText(
                                                                                                        Path.Combine(checkETPath, "Список сотрудников.json"),
                                                                                                        JsonConvert.SerializeObject(
                                                                                                                                    users,
                                                                                                                                    setting));

                                                                                      PluginContext.Operations.AddNotificationMessage(
                                                                                           "Список офиков выгружен",
                                                                                           "Sample",
                                                                                           timeout: TimeSpan.FromSeconds(2));
                                                                                  }
                                                                                  catch (Exception e)
                                                                                  {
                                                                                      PluginContext.Operations.AddErrorMessage(
                                                                                                                               e.Message,
                                                                                                                               "Sample",
                                                                                                                               timeout: TimeSpan.FromSeconds(10));
                                                                                  }
                                                                              }));
            
            
            
            subscriptions.Push(
                              PluginContext.Operations.AddButtonToPluginsMenu(
                                                                              "Выгрузить список блюд",
                                                                              param =>
                                                                              {
                                                                                  try
                                                                                  {
                                                                                      // Every product returned by GetAllProducts is
                                                                                      // serialized unfiltered with the same settings, and
                                                                                      // the products file is overwritten on each press.
                                                                                      var products = PluginContext.Operations.GetAllProducts();

                                                                                      File.WriteAllText(
                                                                                                        Path.Combine(checkETPath, "Список блюд.json"),
                                                                                                        JsonConvert.SerializeObject(
                                                                                                                                    products,
                                                                                                                                    setting));

                                                                                      PluginContext.Operations.AddNotificationMessage(
                                                                                           "Список блюд выгружен",
                                                                                           "Sample",
                                                                                           timeout: TimeSpan.FromSeconds(2));
                                                                                  }
                                                                                  catch (Exception e)
                                                                                  {
                                                                                      PluginContext.Operations.AddErrorMessage(
                                                                                                                               e.Message,
                                                                                                                               "Sample",
                                                                                                                               timeout: TimeSpan.FromSeconds(10));
                                                                                  }
                                                                              }));
        }

        /// <summary>
        /// Sets up two logging subscriptions. One logs each changed delivery order that is neither
        /// Closed nor Deleted. The other logs a line when the cafe session is closing.
        /// </summary>
        public static void SampleDelivery(Stack<IDisposable> subscriptions)
        {
            // Select unwraps the order from each change event, and the two Where filters drop
            // closed and deleted orders before Subscribe sees them.
            subscriptions.Push(
                               PluginContext.Notifications.DeliveryOrderChanged.Select(item => item.Entity)
                                            .Where(item => item.Status != OrderStatus.Closed)
                                            .Where(item => item.Status != OrderStatus.Deleted)
                                            .Subscribe(order =>
                                                       {
                                                           try
                                                           {
                                                               Log.Information("DeliveryOrderChanged");
                                                               // The @ operator makes Serilog capture the order's
                                                               // properties as a structured object instead of
                                                               // calling ToString.
                                                               Log.Information("Order: {@Order}", order);
                                                           }
                                                           catch (Exception e)
                                                           {
                                                               Log.Error(e.Message, e);
                                                           }
                                                       }));
            
            // Pushed onto the same stack, so disposing both entries stops both the delivery
            // logging and the session-closing logging.
            subscriptions.Push(
                               PluginContext.Notifications.CafeSessionClosing.Subscribe(
                                   args =>
                                   {
                                       Log.Information("CafeSessionClosing");
                                   }));
        }
        
        
        
        
        /// <summary>
        /// Builds one label per open order and shows a chooser. The chosen position is used as an
        /// index into the same list, which is why labels and orders must be built from one list in
        /// the same order. For example, an order numbered 12 with ResultSum 350.5 is shown as "№12
        /// цена:350.50".
        /// </summary>
        public static IOrder GetOrder(IViewManager viewManager)
        {
            
            // Division orders are excluded by the query. Closed and Deleted statuses are filtered
            // again on the client side, so only orders still in progress are offered.
            List<IOrder> orders = PluginContext.Operations
                                               .GetOrders(includeClosedOrders: false, includeDivisionOrders: false)
                                               .Where(item => item.Status != OrderStatus.Closed)
                                               .Where(item => item.Status != OrderStatus.Deleted)
                                               .ToList();

            // The format 0.00 always prints two decimals, and the list position of each label
            // matches the position of its order in orders.
            List<string> items = orders.Select(item => $"№{item.Number} цена:{item.ResultSum:0.00}").ToList();
            
            var index = viewManager.ShowChooserPopup(
                                                     "Выбор заказа",
                                                     items,
                                                     -1,
                                                     ButtonWidth.Short);

            return orders[index];
        }
        
        
        /// <summary>
        /// Same pattern as GetOrder, applied to the guests of the given order, with each guest
        /// labelled by its Id.
        /// </summary>
        public static IOrderGuestItem GetGuest(IViewManager viewManager, IOrder order)
        {
            
            List<string> items = order.Guests.Select(item => $"№{item.Id}").ToList();
            
            var index = viewManager.ShowChooserPopup(
                                                     "Выбор гостя",
                                                     items,
                                                     -1,
                                                     ButtonWidth.Short);

            // Guests is enumerated twice, once for the labels and once here. The chosen index
            // matches the guest only because both passes see the same order of guests.
            return order.Guests.ToList()[index];
        }
    }
    
    /// <summary>
    /// Combines the POS payment client with front notifications. It shows bonus limits for orders
    /// that have customers, adds a fixed client through the menu, and adds an iikoCard payment
    /// automatically when the payment screen opens.
    /// </summary>
    public static class PosExamples
    {
        /// <summary>
        /// The expression-bodied property parses the string on every access. Both GetPaymentLimit
        /// calls use this value as the wallet id.
        /// </summary>
        private static Guid WalletId => Guid.Parse("00000000-0000-0000-0000-000000000000");
        
        /// <summary>
        /// Registers two things: a subscription that reports payment limits on every order change,
        /// and a menu button that attaches a client looked up by phone to a chosen order.
        /// </summary>
        public static void PosLimitNotification(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(
                               PluginContext.Notifications.OrderChanged.Select(item => item.Entity)
                                            .Subscribe(order =>
                                                       {
                                                           // Only orders with at least one customer id trigger
                                                           // a limit request. Every change to such an order
                                                           // calls GetPaymentLimit again and shows a new
                                                           // notification.
                                                           if (order.CustomerIds.Any())
                                                           {
                                                               PaymentLimit paymentLimit =
                                                                   PluginContext.PaymentPosClient.GetPaymentLimit(order.Id, WalletId);

                                                               // The null-conditional operators make a null limit
                                                               // print empty values for both bounds instead of
                                                               // throwing.
                                                               PluginContext.Operations.AddNotificationMessage(
                                                                                                               $"Бонусные лимиты минимум: {paymentLimit?.MinSum}, максимум: {paymentLimit?.MaxSum}");
                                                           }
                                                       }));
            
            subscriptions.Push(
                               PluginContext.Operations.AddButtonToPluginsMenu(
                                                                               "Добавить гостя",
                                                                               arg =>
                                                                               {
                                                                                   // This calls PosExamples.GetOrder, which returns
                                                                                   // null when the popup yields a negative index, and
                                                                                   // the handler then returns without doing anything.
                                                                                   IOrder order = GetOrder(arg.viewManager);

                                                                                   if (order == null)
                                                                                       return;

                                                                                   // The client is looked up by a fixed phone number,
                                                                                   // and the result is passed to AddClientToOrder as it
                                                                                   // comes back.
                                                                                   IClient client = PluginContext.Operations.TryGetClientByPhone(
                                                                                       PluginContext.Credentials,
                                                                                       "70000000001");

                                                                                   PluginContext.Operations.AddClientToOrder(
                                                                                                                             PluginContext.Credentials,
                                                                                                                             order,
                                                                                                                             client);
                                                                               }));
        }

        /// <summary>
        /// On each navigation to the payment screen, finds the payment type named iikoCard,
        /// ignoring case. If the order has a customer, it requests the bonus limit and adds an
        /// iikoCard payment for MaxSum, provided a limit exists and the order has no iikoCard
        /// payment yet.
        /// </summary>
        public static void AutoAddIikoCardPointOnNavigatingToPaymentScreen(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(
                               PluginContext.Notifications.NavigatingToPaymentScreen.Subscribe(
                                   arg =>
                                   {
                                       // First throws InvalidOperationException when no payment
                                       // type has that name. The lookup runs on every navigation,
                                       // before the customer check.
                                       IPaymentType iikoCardType =
                                           PluginContext.Operations.GetPaymentTypes()
                                                        .First(item => item.Name.Equals(
                                                                                        "iikoCard",
                                                                                        StringComparison.OrdinalIgnoreCase));

                                       var customer = arg.order.GetCustomer();
                                       
                                       if (customer != null)
                                       {
                                           // Credential is the customer's email marked IsMain, or
                                           // null through ?.Value when no email is marked main.
                                           // The search scope is always Global.
                                           var additionalData = new IikoCard51PaymentItemAdditionalData
                                                                {
                                                                    Credential = customer.Emails
                                                                                      .FirstOrDefault(item => item.IsMain)
                                                                                      ?.Value,
                                                                    SearchScope = IikoCard51SearchScope.Global
                                                                };

                                           PaymentLimit paymentLimit =
                                               PluginContext.PaymentPosClient.GetPaymentLimit(arg.order.Id, WalletId);
                                           // This guard stops duplicates. For example, the first
                                           // visit adds a payment of MaxSum, say 500. A later
                                           // visit finds an existing payment whose type id matches
                                           // iikoCard and skips adding another.
                                           if (paymentLimit != null
                                               && arg.order.Payments.Any(item => item.Type.Id == iikoCardType.Id) == false)
                                               arg.operationService.AddPaymentItem(
                                                                                   paymentLimit.MaxSum,
                                                                                   additionalData,
                                                                                   iikoCardType,
                                                                                   arg.order,
                                                                                   PluginContext.Credentials);
                                       }
                                   }));
        }
        
        /// <summary>
        /// Same list and labels as OldExamples.GetOrder, but a negative popup index returns null
        /// instead of being used as an index. Callers must check for null.
        /// </summary>
        public static IOrder GetOrder(IViewManager viewManager)
        {
            List<IOrder> orders = PluginContext.Operations
                                               .GetOrders(includeClosedOrders: false, includeDivisionOrders: false)
                                               .Where(item => item.Status != OrderStatus.Closed)
                                               .Where(item => item.Status != OrderStatus.Deleted)
                                               .ToList();

            List<string> items = orders.Select(item => $"№{item.Number} цена:{item.ResultSum:0.00}").ToList();

            var index = viewManager.ShowChooserPopup(
                                                     "Выбор заказа",
                                                     items,
                                                     -1,
                                                     ButtonWidth.Short);

            return index < 0 ? null : orders[index];
        }
    }

    /// <summary>
    /// Adds a menu button that prompts for a name and a phone number, then creates a client record
    /// from them.
    /// </summary>
    public static class CreateClientExamples
    {
        public static void CreateClientButton(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(
                               PluginContext.Operations.AddButtonToPluginsMenu("Создать клиента", CreateClient));
        }

        /// <summary>
        /// Matches the menu button's callback signature and ignores the printer element of the
        /// tuple. Exceptions from the awaited task are caught and logged here, which keeps them
        /// from escaping an async void method.
        /// </summary>
        private static async void CreateClient((IViewManager viewManager, IReceiptPrinter) arg)
        {
            try
            {
                await CreateClient(arg.viewManager);
            }
            catch (Exception e)
            {
                Log.Error(e, "Неудалось добавить гостя к заказу: {ErrorMessage}", e.Message);
            }
        }

        /// <summary>
        /// Both keyboard prompts run on the calling thread, and empty input is allowed for each.
        /// Only the edit-session work is moved onto the thread pool.
        /// </summary>
        private static async Task CreateClient(IViewManager vm)
        {
            string name = vm.ShowKeyboard("Введите имя", "", true);
            
            string phone = vm.ShowKeyboard("Введите номер телефона", "", true);

            await Task.Run(
                () =>
                {
                    IEditSession editSession = PluginContext.Operations.CreateEditSession();
                    // The client gets a new Guid and a phone list with one entry, marked IsMain,
                    // that holds the typed value. DateTime.Now is passed as the last argument.
                    editSession.CreateClient(
                                             Guid.NewGuid(),
                                             name,
                                             new List<PhoneDto>
                                             {
                                                 new PhoneDto
                                                 {
                                                     IsMain = true,
                                                     PhoneValue = phone
                                                 }
                                             },
                                             null,
                                             DateTime.Now);
                    // Nothing recorded in the edit session takes effect until SubmitChanges is
                    // called with the plugin credentials.
                    PluginContext.Operations.SubmitChanges(PluginContext.Credentials, editSession);
                });
        }
    }

    /// <summary>
    /// Registers order-edit-screen buttons that follow one chain: a button handler calls an async
    /// method, which runs TryEditCurrentOrder on the thread pool with a tuple callback. The tuple
    /// callback logs any exception and delegates to a method that makes the actual edit. A separate
    /// button reads external data directly from the order it is given.
    /// </summary>
    public static class TryEditCurrentOrderExamples
    {
        public static void AddRandomProductButton(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(
                               PluginContext.Operations.AddButtonToOrderEditScreen(
                                                                                   "Добавить рандомное блюдо",
                                                                                   AddRandomProduct));
        }

        public static void AddGuestButton(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(
                               PluginContext.Operations.AddButtonToOrderEditScreen("Добавить гостя", AddGuest));
        }

        public static void AddExternalDataButton(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(
                               PluginContext.Operations.AddButtonToOrderEditScreen(
                                   "Добавить рандомный параметр",
                                   AddExternalData));

            // The view button reads the value stored under "key" in the order passed to the
            // button, without going through TryEditCurrentOrder.
            subscriptions.Push(
                               PluginContext.Operations.AddButtonToOrderEditScreen(
                                                                                   "Посмотреть рандомный параметр",
                                                                                   arg => GetExternalDataFromCurrentOrder(
                                                                                       arg.order)));
        }

        /// <summary>
        /// The button's tuple is ignored. The order that gets edited is whichever one
        /// TryEditCurrentOrder supplies to the callback.
        /// </summary>
        private static void AddGuest((IOrder order, IOperationService, IViewManager) arg)
        {
            try
            {
                AddGuest();
            }
            catch (Exception e)
            {
                Log.Error(e, "Неудалось добавить гостя к заказу: {ErrorMessage}", e.Message);
            }
        }

        private static async Task AddGuest()
        {
            // TryEditCurrentOrder calls the callback with the order, an operation service and a
            // view manager, and the tuple overload unpacks them.
            await Task.Run(() => PluginContext.Operations.TryEditCurrentOrder(TryAddGuestToCurrentOrder));
        }

        /// <summary>
        /// Catches exceptions thrown during the edit and logs them, so the callback invoked by
        /// TryEditCurrentOrder only reports failures through Serilog.
        /// </summary>
        private static void TryAddGuestToCurrentOrder((IOrder order, IOperationService os, IViewManager vm) arg)
        {
            try
            {
                TryAddGuestToCurrentOrder(arg.order, arg.os);
            }
            catch (Exception e)
            {
                Log.Error(e, "Неудалось изменить текущий заказ: {ErrorMessage}", e.Message);
            }
        }

        private static void TryAddGuestToCurrentOrder(IOrder order, IOperationService os)
        {
            // Both the lookup and the attach go through the operation service supplied by
            // TryEditCurrentOrder, not through PluginContext.Operations.
            IClient client = os.TryGetClientByPhone(PluginContext.Credentials, "70000000002");

            os.AddClientToOrder(PluginContext.Credentials, order, client);
        }

        private static void AddRandomProduct((IOrder order, IOperationService, IViewManager) arg)
        {
            try
            {
                AddRandomProduct();
            }
            catch (Exception e)
            {
                Log.Error(e, "Неудалось добавить рандомный продукт: {ErrorMessage}", e.Message);
            }
        }

        private static async Task AddRandomProduct()
        {
            await Task.Run(() => PluginContext.Operations.TryEditCurrentOrder(TryAddRandomProductToCurrentOrder));
        }

        private static void TryAddRandomProductToCurrentOrder((IOrder order, IOperationService os, IViewManager vm) arg)
        {
            try
            {
                TryAddRandomProductToCurrentOrder(arg.order, arg.os);
            }
            catch (Exception e)
            {
                Log.Error(e, "Неудалось изменить текущий заказ: {ErrorMessage}", e.Message);
            }
        }

        private static void TryAddRandomProductToCurrentOrder(IOrder order, IOperationService os)
        {
            // The name comparison uses ==, so it is exact and case-sensitive, and First throws
            // when no product matches.
            IProduct product = os.GetAllProducts().First(item => item.Name == "Манго Шейк");

            // Guests.First throws when the order has no guests. Otherwise the product goes to the
            // first guest listed.
            IOrderGuestItem orderGuestItem = order.Guests.First();

            IEditSession editSession = os.CreateEditSession();
            // Adds an amount of 1 of the product to that guest. The change stays pending in the
            // session until SubmitChanges.
            editSession.AddOrderProductItem(1, product, order, orderGuestItem);
            os.SubmitChanges(PluginContext.Credentials, editSession);
        }

        private static void AddExternalData((IOrder order, IOperationService os, IViewManager vm) arg)
        {
            try
            {
                AddExternalData();
            }
            catch (Exception e)
            {
                Log.Error(e, "Неудалось добавить внешние данные в заказ: {ErrorMessage}", e.Message);
            }
        }

        private static async Task AddExternalData()
        {
            await Task.Run(() => PluginContext.Operations.TryEditCurrentOrder(TryAddExternalDataToCurrentOrder));
        }

        private static void TryAddExternalDataToCurrentOrder((IOrder order, IOperationService os, IViewManager vm) arg)
        {
            try
            {
                TryAddExternalDataToCurrentOrder(arg.order, arg.os);
            }
            catch (Exception e)
            {
                Log.Error(e, "Неудалось изменить текущий заказ: {ErrorMessage}", e.Message);
            }
        }

        private static void TryAddExternalDataToCurrentOrder(IOrder order, IOperationService os)
        {
            IEditSession editSession = os.CreateEditSession();
            // Stores a newly generated Guid string under the fixed key "key", so each press writes
            // a different value.
            editSession.AddOrderExternalData("key", Guid.NewGuid().ToString(), true, order);
            os.SubmitChanges(PluginContext.Credentials, editSession);
        }

        /// <summary>
        /// Reads the value stored under the same "key" that TryAddExternalDataToCurrentOrder writes
        /// and shows it as a notification titled with the plugin's name.
        /// </summary>
        private static void GetExternalDataFromCurrentOrder(IOrder order)
        {
            var data = PluginContext.Operations.TryGetOrderExternalDataByKey(order, "key");
            
            PluginContext.Operations.AddNotificationMessage(data , "Тестовый плагин");
        }
    }
}
