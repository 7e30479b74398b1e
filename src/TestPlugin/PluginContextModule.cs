using System;
using Ninject.Modules;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;

namespace TestPlugin
{
    /// <summary>
    /// Модуль основного контекста плагина
    /// </summary>
    public class PluginContextModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ILog>().ToMethod(context => Resto.Front.Api.PluginContext.Log);
            
            Bind<ICredentials>().ToMethod(context => Resto.Front.Api.PluginContext.Operations.AuthenticateByPin("000000"));

            Bind<IServiceProvider>().ToMethod(context => Resto.Front.Api.PluginContext.Services);

            Bind<IOperationService>().ToMethod(context => Resto.Front.Api.PluginContext.Operations);
            
            Bind<INotificationService>().ToMethod(context => Resto.Front.Api.PluginContext.Notifications);

            Bind<IPluginIntegrationService>().ToMethod(context => Resto.Front.Api.PluginContext.Integration);

            Bind<ILicensingService>().ToMethod(context => Resto.Front.Api.PluginContext.Licensing);
        }
    }
}
