using System;
using System.Collections.Generic;
using System.Windows;
using TestPlugin.TestCases.Examples;

namespace TestPlugin
{
    public static class Plugin
    {
        /// <summary>
        /// Метод исполнения плагина.
        /// </summary>
        /// <param name="subscriptions">Коллекция подписок на события Front API.</param>
        public static void Run(Stack<IDisposable> subscriptions)
        {
            TryEditCurrentOrderExamples.AddRandomProductButton(subscriptions);
            TryEditCurrentOrderExamples.AddExternalDataButton(subscriptions);
            TryEditCurrentOrderExamples.AddGuestButton(subscriptions);
            CreateClientExamples.CreateClientButton(subscriptions);
        }

        /// <summary>
        /// Метод, вызываемый при остановке плагина.
        /// </summary>
        public static void Stop()
        {
        }
    }
}
