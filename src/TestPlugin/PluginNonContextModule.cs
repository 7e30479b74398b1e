using System;
using Ninject.Modules;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;

namespace TestPlugin
{
    /// <summary>
    /// Модуль контекста без основного контекста плагина. Завернутые null-инъекции интерфейсов
    /// </summary>
    public class PluginNonContextModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ILog>().ToMethod(context => null);
            
            Bind<ICredentials>().ToMethod(context => null);

            Bind<IServiceProvider>().ToMethod(context => null);

            Bind<IOperationService>().ToMethod(context => null);

            Bind<INotificationService>().ToMethod(context => null);

            Bind<IPluginIntegrationService>().ToMethod(context => null);

            Bind<ILicensingService>().ToMethod(context => null);
        }
    }
}
