/*
 * Adds a button to the plugin menu that opens the test window, and hands the registration to the
 * caller's disposal stack.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;
using TestPlugin.App.Wpf.Views;

namespace TestPlugin.TestCases.Examples
{
    public static class UiExamples
    {
        #region Public methods

        /// <summary>
        /// The IDisposable returned for the button is pushed onto the stack, so it is released with
        /// the other subscriptions when the caller disposes them.
        /// </summary>
        public static void Show(Stack<IDisposable> subscriptions)
        {
            subscriptions.Push(
                PluginContext.Operations.AddButtonToPluginsMenu(
                    "Вывод окна",
                    args =>
                        {
                            // If showing the view throws, the exception becomes a 10-second error
                            // message titled Sample instead of escaping the button handler.
                            try
                            {
                                PluginContext.ViewSession.ShowView(TestView.Generator);
                            }
                            catch (Exception ex)
                            {
                                PluginContext.Operations.AddErrorMessage(
                                    ex.Message,
                                    "Sample",
                                    TimeSpan.FromSeconds(10));
                            }
                        }));
        }

        #endregion
    }
}
