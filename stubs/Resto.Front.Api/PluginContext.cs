// Заглушка API iikoFront (Resto.Front.Api): только типы и члены, которые вызывает плагин.
// Значения PluginContext задаёт хост (заглушка iikoFront в stubs/IikoFront).
using System;

namespace Resto.Front.Api
{
    /// <summary>
    /// Плагин iikoFront: хост создаёт класс, реализующий этот интерфейс, и освобождает его при остановке.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// Контекст плагина, заданный хостом.
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }

        public static IOperationService Operations { get; set; }

        public static INotificationService Notifications { get; set; }

        public static IPluginIntegrationService Integration { get; set; }

        public static IServiceProvider Services { get; set; }

        public static ILicensingService Licensing { get; set; }
    }

    /// <summary>
    /// Лог iikoFront.
    /// </summary>
    public interface ILog
    {
    }

    /// <summary>
    /// Службы лицензирования.
    /// </summary>
    public interface ILicensingService
    {
    }

    /// <summary>
    /// Принтер чеков.
    /// </summary>
    public interface IReceiptPrinter
    {
    }

    /// <summary>
    /// Сервис интеграций с плагинами.
    /// </summary>
    public interface IPluginIntegrationService
    {
        string GetConfigsDirectoryPath();

        string GetDataStorageDirectoryPath();
    }
}

namespace Resto.Front.Api.Extensions
{
    /// <summary>
    /// Пространство имён, которое импортирует плагин; ничего из него не вызывается.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace Resto.Front.Api.Data.Discounts
{
    /// <summary>
    /// Пространство имён, которое импортирует плагин; ничего из него не вызывается.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace Resto.Front.Api.Exceptions
{
    /// <summary>
    /// Отказ хоста: запрошенная сущность не найдена.
    /// </summary>
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(string message) : base(message)
        {
        }
    }
}
