using System;
using System.Collections.Generic;
using Resto.Front.Api;
using TestPlugin.App.Models;

namespace TestPlugin.TestCases.RT_72
{
    /// <summary>
    /// Пример кода регистрации процессора оплаты
    /// </summary>
    public static class PaymentProcessorRegistrator
    {
        public static void Run(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(PluginContext.Operations.RegisterPaymentSystem(new TestPaymentProcessor(), false));
        }
    }
}
