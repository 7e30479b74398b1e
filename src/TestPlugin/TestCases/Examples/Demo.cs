/*
 * Shows how to write Serilog entries and how to react to order changes from the front API. Run
 * first writes sample log lines, then subscribes to order-change notifications. For each changed
 * order, the subscription logs the order number and shows a notification message built from the
 * order number. The subscription is pushed onto the caller's stack, so the caller owns and later
 * disposes it.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Serilog;

namespace TestPlugin.TestCases.Examples
{
	public static class Demo
	{
		/// <summary>
		/// The {0} placeholder is filled with the order number by string.Format in the order-change
		/// handler.
		/// </summary>
		private const string TemplateMessage = "Сообщение для пользователя об изменении заказа номер {0}!";
		private const string PluginNameForUiMessages = "Наименование плагина";

		public static void Run(Stack<IDisposable> subscriptions)
		{
			LoggerExample();
			NotificationExample(subscriptions);
		}

		private static void LoggerExample()
		{
			Log.Information("Some text");
			Log.Warning("Some text");
			Log.Error("Some text");

			// Serilog binds the arguments to the named placeholders by position, so the first
			// string becomes FirstText and the second becomes SecondText.
			Log.Information("{FirstText}: {SecondText}", "This text will be placed in the template as FirstText", "This text will be placed in the template as SecondText");

			var obj = new
			{
				AnyText = "Some text",
				AnyObject = new { AnotherText = "Some text in nested object" }
			};
			// The @ operator makes Serilog destructure the anonymous object, including the nested
			// one, into its properties instead of logging its ToString text.
			Log.Information("Logging an object: {@LogObject}", obj);

			try
			{
				throw new FormatException("Exception whose stacktrace and parameters should be logged");
			}
			catch (Exception e)
			{
				// Passing the exception as the first argument attaches its type and stack trace to
				// the entry, while the message text only adds context.
				Log.Error(e, "Additional explanation on the received error in the execution context: {Message}", e.Message);
			}
		}

		private static void NotificationExample(Stack<IDisposable> subscriptions)
		{
			subscriptions.Push(
				PluginContext.Notifications.OrderChanged
					.Select(arg => arg.Entity)
					.Subscribe(order =>
					{
						// The failure for one order is caught and logged here instead of being
						// thrown out of the subscription callback.
						try
						{
							Log.Information("Order with number {OrderNumber} has been changed!", order.Number);
							var message = string.Format(TemplateMessage, order.Number);
							// The message stays on screen for 10 seconds, and the constant plugin
							// name is passed along with it.
							PluginContext.Operations.AddNotificationMessage(message, PluginNameForUiMessages, TimeSpan.FromSeconds(10));
						}
						catch (Exception e)
						{
							Log.Error(e, "Failed to process order change with number {OrderNumber}", order.Number);
						}
					}));
		}
	}
}
