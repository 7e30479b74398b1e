using System;
using Awesome.Iiko.Pos;
using Awesome.Iiko.Pos.Clients;
using Awesome.Iiko.ViewSession;
using Awesome.Iiko.ViewSession.Enums;
using Ninject;
using Ninject.Modules;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using Serilog;
using TestPlugin.App.Cache;
using TestPlugin.App.Extensions;
using TestPlugin.App.Helpers;
using TestPlugin.App.Models;
using TestPlugin.App.Queues;

namespace TestPlugin
{
    /// <summary>
    /// Контекст плагина
    /// </summary>
    public static class PluginContext
    {
        /// <summary>
        /// Контроллер ядра зависимостей
        /// </summary>
        private static readonly NinjectController Controller = new NinjectController(new PluginContextModule());

        /// <summary>
        /// Текущее ядро зависимостей
        /// </summary>
        public static IKernel Kernel => Controller.Kernel;

        /// <summary>
        /// Получить логгер системы.
        /// </summary>
        public static ILog IikoLogger => Get<ILog>();
        
        /// <summary>
        /// Данные аутентификации пользователя с правами аналогичными правам Читателя внешних данных.
        /// </summary>
        public static ICredentials Credentials => Get<ICredentials>();
        
        public static IServiceProvider Services => Get<IServiceProvider>();

        /// <summary>
        /// Службы лицензирования.
        /// </summary>
        public static ILicensingService Licensing => Get<ILicensingService>();

        /// <summary>
        /// Службы работы с операциями над заказом.
        /// </summary>
        public static IOperationService Operations => Get<IOperationService>();

        /// <summary>
        /// Сервис работы со всплывающими уведомлениями.
        /// </summary>
        public static INotificationService Notifications => Get<INotificationService>();

        /// <summary>
        /// Сервис интеграций с плагинами Front2.
        /// </summary>
        public static IPluginIntegrationService Integration => Get<IPluginIntegrationService>();
        
        /// <summary>
        /// Представление текущей сессии.
        /// </summary>
        public static IViewSession ViewSession => Get<IViewSession>();

        public static IConfig Config => Get<IConfig>();

        public static IExternalPosConfig PosConfig => Get<IExternalPosConfig>();

        public static IPaymentClient PaymentPosClient => Get<IPaymentClient>();

        public static ICache<TestCacheObject> TestCache => Get<ICache<TestCacheObject>>();

        public static ICachedQueue<TestCacheObject> TestQueue => Get<ICachedQueue<TestCacheObject>>();
        
        /// <summary>
        /// Получение значения из контекста зависимостей
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T Get<T>()
        {
            return Kernel.Get<T>();
        }

        /// <summary>
        /// Сбросить к значению по умолчанию модуль ядра зависимостей
        /// </summary>
        public static void ResetModule()
        {
            Controller.ResetModule();
        }

        /// <summary>
        /// Сменить модуль ядра зависимостей
        /// </summary>
        /// <param name="module"></param>
        public static void SetModule(NinjectModule module)
        {
            Controller.SetModule(module);
        }

        /// <summary>
        /// Инициализация классов зависимостей
        /// </summary>
        public static void Initialize()
        {
            Kernel
                .Bind<IConfig>()
                .ToMethod(context => LocalConfigLoader.Load(Integration));
            
            Kernel.Bind<ICache<TestCacheObject>>()
                .ToMethod(context => new CacheBuilder()
                    .SetFolderPath(Integration.GetDataStorageDirectoryPath())
                    .SetRegionName("Тестовый регион хранения")
                    .SetLogger(Log.Logger)
                    .SetCleanInterval(TimeSpan.FromDays(2))
                    .GetCache<TestCacheObject>())
                .InSingletonScope();
            
            Kernel.Bind<ICachedQueue<TestCacheObject>>()
                .ToMethod(context => new CachedQueue<TestCacheObject>(TestCache))
                .InSingletonScope();

            Kernel.Bind<IExternalPosConfig>()
                .ToMethod(context => ExternalPosConfigLoader.Load())
                .InSingletonScope();

            Kernel.Bind<IPaymentClient>()
                .ToMethod(context => new IikoPosClientBuilder()
                    .SetLogger(Log.Logger)
                    .SetAuthenticateData(PosConfig.ToAuthData())
                    .GetPaymentClient())
                .InSingletonScope();

            Kernel
                .Bind<IViewSession>()
                .ToMethod(context => new Awesome.Iiko.ViewSession.ViewSession(default(ProcessAttachingType)))
                .InSingletonScope();
        }
    }
}
