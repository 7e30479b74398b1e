/*
 * Shorthand overloads for posting notification, error and warning messages. Each one fills in
 * "TestPlugin" as the sender and defaults the display time.
 */
using System;
using Resto.Front.Api;

namespace TestPlugin.App.Extensions
{
    public static class OperationServiceExtensions
    {
        public static void AddNotificationMessage(
            this IOperationService operationService,
            string                 message,
            TimeSpan? timeout = default)
        {
            // nameof yields the namespace name TestPlugin. A null timeout becomes 5 seconds, while
            // a value such as TimeSpan.FromSeconds(10) is passed on unchanged.
            operationService.AddNotificationMessage(
                message,
                nameof(TestPlugin),
                timeout ?? TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Error counterpart, with the same sender and the same 5-second default.
        /// </summary>
        public static void AddErrorMessage(
            this IOperationService operationService,
            string                 message,
            TimeSpan?              timeout = default)
        {
            operationService.AddErrorMessage(
                message,
                nameof(TestPlugin),
                timeout ?? TimeSpan.FromSeconds(5));
        }

        public static void AddWarningMessage(
            this IOperationService operationService,
            string                 message,
            TimeSpan?              timeout = default)
        {
            operationService.AddWarningMessage(
                message,
                nameof(TestPlugin),
                timeout ?? TimeSpan.FromSeconds(5));
        }
    }
}
