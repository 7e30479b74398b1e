/*
 * Writes front API entities as indented JSON files into subfolders of the plugin's data storage
 * directory. Two of the methods save only the first table or the first restaurant section.
 * OrderStagesChecker walks one order through its stages: create, add guests, add items, three
 * prepayments, print, bill cheque and payment. It saves a snapshot file after each stage, then
 * subscribes so a storno of that order writes one more file. SaveOrder re-reads the order by Id
 * before writing, so every snapshot reflects the stored state. The caller must use the order it
 * returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PeanutButter.RandomGenerators;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Extensions;
using Serilog;

namespace TestPlugin.TestCases.Examples
{
	public static class EntityExamples
	{
		public static void TablesChecker(Stack<IDisposable> subscriptions)
		{
			if (subscriptions == null)
			{
				throw new ArgumentNullException(nameof(subscriptions));
			}

			var storageDirPath = System.IO.Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "Tables");
			// CreateDirectory does nothing if the folder already exists, so repeated runs reuse
			// it.
			Directory.CreateDirectory(storageDirPath);
			Log.Information("Data storage directory path: {Path}", storageDirPath);

			// PreserveReferencesHandling.None writes an object in full each time it is reached
			// instead of emitting $id/$ref markers.
			var settings = new JsonSerializerSettings()
			{
				Formatting = Formatting.Indented,
				NullValueHandling = NullValueHandling.Include,
				ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
				PreserveReferencesHandling = PreserveReferencesHandling.None
			};
			Log.Information("Список столов");
			// First() throws InvalidOperationException when there are no tables. Otherwise the
			// file is named "Список столов.json".
			PluginContext.Operations.GetTables().First().SaveObject(storageDirPath, "Список столов", settings);
		}

		public static void RestaurantSectionsChecker(Stack<IDisposable> subscriptions)
		{
			if (subscriptions == null)
			{
				throw new ArgumentNullException(nameof(subscriptions));
			}

			var storageDirPath = System.IO.Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "RestaurantSections");
			Directory.CreateDirectory(storageDirPath);
			Log.Information("Data storage directory path: {Path}", storageDirPath);

			// Unlike the tables dump, ReferenceLoopHandling.Ignore here skips any property that
			// would lead back to an object already being serialized.
			var settings = new JsonSerializerSettings()
			{
				Formatting = Formatting.Indented,
				NullValueHandling = NullValueHandling.Include,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				PreserveReferencesHandling = PreserveReferencesHandling.None
			};
			// As with tables, First() throws when there are no restaurant sections.
			PluginContext.Operations.GetRestaurantSections().First().SaveObject(storageDirPath, "Список Залов", settings);
		}

		
        public static void OrderStagesChecker(Stack<IDisposable> subscriptions)
		{
			var path = System.IO.Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "OrderStages");
			Directory.CreateDirectory(path);
			Log.Information("Data storage directory path: {Path}", path);
			var setting = new JsonSerializerSettings()
			{
				Formatting = Formatting.Indented,
				NullValueHandling = NullValueHandling.Include,
				ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
				PreserveReferencesHandling = PreserveReferencesHandling.None
			};
			var terminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
			// Picks the first table whose section belongs to this terminal's group. Tables with no
			// section or group produce null in the ?. chain, so they never match. First() throws
			// if no table matches.
			var table = PluginContext.Operations.GetTables().First(item => item.RestaurantSection?.TerminalsGroup?.Id == terminalsGroup.Id);
			IEditSession session;

			// Each line shuffles the full product list and takes its first element. The two picks
			// are independent and can be the same product.
			var productAdd = PluginContext.Operations.GetAllProducts().Randomize().First();
			var productRemove = PluginContext.Operations.GetAllProducts().Randomize().First();
			// Throws if no payment type of kind Card exists.
			var paymentType = PluginContext.Operations.GetPaymentTypes().First(item => item.Kind == PaymentTypeKind.Card);
			//Создание заказа
			session = PluginContext.Operations.CreateEditSession();
			// The stub only refers to the order inside the edit session. After SubmitChanges,
			// Get(orderStub) resolves it to the created order.
			var orderStub = session.CreateOrder(table);
			session.AddOrderGuest("Гость 1", orderStub);
			IOrder order = PluginContext.Operations.SubmitChanges(PluginContext.Credentials, session).Get(orderStub).SaveOrder(path, "Создание заказа", setting);


			//Добавление гостей
			session = PluginContext.Operations.CreateEditSession();
			session.AddOrderGuest("Гость 2", order);
			// The order is located through the stub from the first session, not through the order
			// object passed to AddOrderGuest.
			order = PluginContext.Operations.SubmitChanges(PluginContext.Credentials, session).Get(orderStub).SaveOrder(path, "Добавление гостей", setting);
			
			//Добавление блюд
			session = PluginContext.Operations.CreateEditSession();
			// Guests are found by the names given when they were added. Amounts are 1 for the
			// first guest and 2 for the second.
			session.AddOrderProductItem(1, productAdd, order, order.Guests.First(item => item.Name == "Гость 1"), null);
			session.AddOrderProductItem(2, productRemove, order, order.Guests.First(item => item.Name == "Гость 2"), null);
			// The submit result is ignored. SaveOrder on the next line re-reads the order, so the
			// added items appear in it.
			PluginContext.Operations.SubmitChanges(PluginContext.Credentials, session);
			order = order.SaveOrder(path, "Добавление блюд", setting);

			//Предоплата
			var payItem = PluginContext.Operations.AddExternalPaymentItem(150m, true, null, null, paymentType, order, PluginContext.Credentials);

			// The order is re-read after the 150 payment item is added, so ProcessPrepay gets the
			// version that already holds that item.
			order = PluginContext.Operations.GetOrderById(order.Id);
			PluginContext.Operations.ProcessPrepay(PluginContext.Credentials, order, payItem, null, null);
			// The order is re-read before the next payment item is added to it.
			order = PluginContext.Operations.GetOrderById(order.Id); //Важно

			
			// This is the second 150 prepayment. With the 40 one below, the prepayments total 150
			// + 150 + 40 = 340.
			payItem = PluginContext.Operations.AddExternalPaymentItem(150m, true, null, null, paymentType, order, PluginContext.Credentials);

			order = PluginContext.Operations.GetOrderById(order.Id);
			PluginContext.Operations.ProcessPrepay(PluginContext.Credentials, order, payItem, null, null);
			order = PluginContext.Operations.GetOrderById(order.Id); //Важно

			payItem = PluginContext.Operations.AddExternalPaymentItem(40m, true, null, null, paymentType, order, PluginContext.Credentials);

			// The order is re-read for the same reason as before the first prepayment.
			order = PluginContext.Operations.GetOrderById(order.Id);
			PluginContext.Operations.ProcessPrepay(PluginContext.Credentials, order, payItem, null, null);
			order = order.SaveOrder(path, "Добавление предоплат", setting);

			//Важно! Сначала печать блюд, затем печать пречека
			var productItems = order.Items.OfType<IOrderCookingItem>().Where(i => i.Status == OrderItemStatus.Added).ToList();
			// productItems are the cooking items still in status Added on the order re-read by the
			// SaveOrder call just above.
			PluginContext.Operations.PrintOrderItems(PluginContext.Credentials, order, productItems);
			PluginContext.Operations.PrintBillCheque(PluginContext.Credentials, order);
			order = order.SaveOrder(path, "Перевод заказа в статус пречек", setting);

			// This pays the copy re-read after the bill cheque was printed.
			PluginContext.Operations.PayOrder(PluginContext.Credentials, order);
			order = order.SaveOrder(path, "Оплата заказа", setting);

			// The handler captures the order variable, which by then holds the copy saved after
			// payment. Param.Item1 carries the storned order, and only a matching Id triggers a
			// save.
			subscriptions.Push(PluginContext.Notifications.OrderStorned.Subscribe(param =>
			{
				if (order.Id == param.Item1.Id)
				{
					// SaveOrder re-reads the order, so the file shows its storned state.
					// File.WriteAllText overwrites the file if the event repeats.
					SaveOrder(order, path, "Заказ отменен (сторно)", setting);
				}
			}));
		}

		/// <summary>
		/// The parameter is replaced with a fresh copy fetched by Id. The caller gets the updated
		/// order only through the return value.
		/// </summary>
		private static IOrder SaveOrder(this IOrder obj, string path, string name, JsonSerializerSettings settings)
		{
			obj = PluginContext.Operations.GetOrderById(obj.Id);
			SaveObject(obj, path, name, settings);
			return obj;
		}

		/// <summary>
		/// As an extension on object, it can dump any entity. The file name is name plus ".json",
		/// for example "Оплата заказа.json".
		/// </summary>
		private static void SaveObject(this object obj, string path, string name, JsonSerializerSettings settings)
		{
			try
			{
				Log.Information("{Text}: {@Object}", name, obj);
				File.WriteAllText(Path.Combine(path, name + ".json"), JsonConvert.SerializeObject(obj, settings));
			}
			catch (Exception e)
			{
				// Failures are only logged and nothing is returned, so callers cannot tell whether
				// the file was written. Without @, the object is logged as its ToString text.
				Log.Error(e, "{Text}: {Object}", name, obj);
			}
		}
    }
}
