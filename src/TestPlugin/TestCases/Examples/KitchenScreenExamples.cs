/*
 * Drives kitchen-screen state from the front API. ChangeOrderSubscribeSafe remembers the Ids of
 * orders that are already closed. It then reacts to each non-delivery order that becomes closed by
 * stepping that order's kitchen items through every processing status, from Idle to Served.
 * DoCooking prints an order's new cooking items, re-reads the order, and then starts cooking the
 * items that have been printed but not yet started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Resto.Front.Api.Data.Kitchen;
using Resto.Front.Api.Data.Orders;

namespace TestPlugin.TestCases.Examples
{
	public static class KitchenScreenExamples
	{
		/// <summary>
		/// The list is shared static state. It is replaced on every call to
		/// ChangeOrderSubscribeSafe and appended to by the subscription pipeline.
		/// </summary>
		private static List<Guid> _closedOrderIds;

		// Examples of work with kitchen screens

		//Listeners
		public static void ChangeOrderSubscribeSafe(Stack<IDisposable> subscriptions)
		{
			_closedOrderIds = PluginContext.Operations.GetOrders()
				.Where(item => item.Status == OrderStatus.Closed)
				.Select(item => item.Id)
				.ToList();

			// Delivery orders are filtered out first, then only closed orders pass. Do appends the
			// Id before the handler runs. A closed order that is notified again is appended again,
			// so the list can hold duplicates.
			subscriptions.Push(PluginContext.Notifications.OrderChanged
				.Where(entity => !(entity.Entity is IDeliveryOrder))
				.Where(entity => entity.Entity.Status == OrderStatus.Closed)
				.Select(entity => entity.Entity)
				.Do(order => _closedOrderIds.Add(order.Id))
				.Subscribe(
					order =>
					{
						try
						{
							// First() throws when no kitchen order has this base order. The catch
							// below logs that case.
							var kitchenOrder = PluginContext.Operations.GetKitchenOrders().First(item => item.BaseOrderId.Equals(order.Id));
							// The items are fetched once and moved through each status in turn,
							// without modifiers, ending at Served.
							PluginContext.Operations.ChangeKitchenOrderItemsProcessingStatus(kitchenOrder, kitchenOrder.Items, Array.Empty<IKitchenOrderModifierItem>(), KitchenOrderItemProcessingStatus.Idle);
							PluginContext.Operations.ChangeKitchenOrderItemsProcessingStatus(kitchenOrder, kitchenOrder.Items, Array.Empty<IKitchenOrderModifierItem>(), KitchenOrderItemProcessingStatus.Processing1);
							PluginContext.Operations.ChangeKitchenOrderItemsProcessingStatus(kitchenOrder, kitchenOrder.Items, Array.Empty<IKitchenOrderModifierItem>(), KitchenOrderItemProcessingStatus.Processing2);
							PluginContext.Operations.ChangeKitchenOrderItemsProcessingStatus(kitchenOrder, kitchenOrder.Items, Array.Empty<IKitchenOrderModifierItem>(), KitchenOrderItemProcessingStatus.Processing3);
							PluginContext.Operations.ChangeKitchenOrderItemsProcessingStatus(kitchenOrder, kitchenOrder.Items, Array.Empty<IKitchenOrderModifierItem>(), KitchenOrderItemProcessingStatus.Processing4);
							PluginContext.Operations.ChangeKitchenOrderItemsProcessingStatus(kitchenOrder, kitchenOrder.Items, Array.Empty<IKitchenOrderModifierItem>(), KitchenOrderItemProcessingStatus.Processed);
							PluginContext.Operations.ChangeKitchenOrderItemsProcessingStatus(kitchenOrder, kitchenOrder.Items, Array.Empty<IKitchenOrderModifierItem>(), KitchenOrderItemProcessingStatus.Served);
						}
						catch (Exception e)
						{
							Serilog.Log.Error(e, e.Message);
						}
					}));
		}

		public static void DoCooking(this IOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			//Печатаем позиции, с текущим статусом 'Новый'
			var itemsToPrint = order.Items.OfType<IOrderCookingItem>().Where(item => item.Status == OrderItemStatus.Added).ToList();
			// Printing is skipped when no item is still in status Added.
			if (itemsToPrint.Any())
			{
				PluginContext.Operations.PrintOrderItems(PluginContext.Credentials, order, itemsToPrint);
			}

			//Получаем обновлённый заказ со статусом печати
			order = PluginContext.Operations.GetOrderById(order.Id);

			//Выбираем позиции, которые были успешно напечатаны и отправляем их на приготовление
			var itemsToCook = order.Items.OfType<IOrderCookingItem>().Where(item => item.PrintTime != null).Where(item => item.CookingStartTime == null).ToList();
			// The selected items include ones printed earlier but never started, not just those
			// printed by this call.
			if (itemsToCook.Any())
			{
				PluginContext.Operations.StartProductsCooking(PluginContext.Credentials, order, itemsToCook);
			}
		}
	}
}
