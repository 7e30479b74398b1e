/*
 * Subscribes to order-change notifications with a handler that does nothing. The subscription goes
 * onto the caller's stack for later disposal.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace TestPlugin.TestCases.Examples
{
    public static class OrderExamples
    {
	    public static void OrderChanged(Stack<IDisposable> subscriptions)
	    {
		    subscriptions.Push(
			    PluginContext.Notifications.OrderChanged
				    .Subscribe(param =>
				    {

				    }));
	    }
    }
}
