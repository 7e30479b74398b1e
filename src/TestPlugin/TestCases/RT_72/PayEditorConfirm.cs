using System;
using System.Collections.Generic;

namespace TestPlugin.TestCases.RT_72
{
    /// <summary>
    /// Содержит пример реализации вывода предупреждения при переходе на редактор оплаты
    /// </summary>
    public static class PayEditorConfirm
    {   
        private const string DialogTitle = "Внимание!";
        private const string DialogMessage = "Продолжить?";
        
        /// <summary>
        /// Метод показывает диалог с предупреждением при переходе на экран оплаты
        /// </summary>
        /// <param name="subscriptions"></param>
        public static void Run(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(PluginContext.Notifications.NavigatingToPaymentScreen
                .Subscribe(x => 
                {
                    ShowPaymentScreenConfirm(x.Item1, x.Item4); 
                    return;
                }));
        }
        
        /// <summary>
        /// Метод вывода диалога выбора продолжения или отмены
        /// </summary>
        /// <param name="order"></param>
        /// <param name="vm"></param>
        /// <exception cref="OperationCanceledException"></exception>
        private static void ShowPaymentScreenConfirm(Resto.Front.Api.Data.Orders.IOrder order, Resto.Front.Api.UI.IViewManager vm)
        {
            if (!vm.ShowYesNoPopup(DialogTitle, DialogMessage))
            {
                throw new OperationCanceledException($"Navigating to payment screen of order '{order.Id}' will be canceled.");
            }
        }
    }
}
