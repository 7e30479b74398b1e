using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Resto.Front.Api.Data.Cheques;

namespace TestPlugin.TestCases.RT_72
{
    /// <summary>
    /// Содержит пример реализации добавления дополнительных данных к чеку
    /// </summary>
    public static class BillAdditionalInfo
    {
        private const string AfterChequeText = "Спасибо за таску RT-72";
        
        /// <summary>
        /// Метод позволяет добавить текст после чека
        /// </summary>
        /// <param name="subscriptions"></param>
        public static void Run(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(PluginContext.Notifications.CashChequePrinting
                .Subscribe(guid => new CashCheque()
                {
                    AfterCheque = new XElement(
                        "center", 
                        AfterChequeText)
                }));
        }
    }
}
