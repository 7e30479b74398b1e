using Nancy;
using Nancy.Bootstrapper;
using Nancy.Serilog;
using Nancy.TinyIoc;
using Serilog;
using TestPlugin.App.Extensions;

namespace TestPlugin.TestCases.Examples
{
    public class CustomBootstrapper: DefaultNancyBootstrapper
    {
        /// <summary>
        /// Enables Serilog logging in the Nancy pipelines.
        /// </summary>
        protected override void ApplicationStartup(TinyIoCContainer container, IPipelines pipelines)
        {
            pipelines.EnableSerilog();
        }

        /// <summary>
        /// Configure the container using NancyTinyIoc 
        /// <see cref="M:Serilog.Context.LogContext.SerilogNancyContextExtensions.GetContextualLogger(Nancy.NancyContext)" />
        /// in order to have the context aware logger in each route
        /// </summary>
        protected override void ConfigureRequestContainer(TinyIoCContainer container, NancyContext context)
        {
            container.Register<ILogger>(
                (tinyIoc, namedParams) => context.GetContextualLogger());
        }
    }
}
