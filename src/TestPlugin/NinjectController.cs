using System;
using Ninject;
using Ninject.Modules;

namespace TestPlugin
{
    /// <summary>
    /// Контроллер контекста зависиомстей
    /// </summary>
    public class NinjectController : IDisposable
    {
        /// <summary>
        /// Модуль ядра зависимостей
        /// </summary>
        private readonly NinjectModule Module;
        
        /// <summary>
        /// Ядро зависимостей
        /// </summary>
        public IKernel Kernel { get; private set; }

        public NinjectController(NinjectModule module)
        {
            Module = module;
            ResetModule();
        }

        /// <summary>
        /// Сбрасывает модуль к значению по умолчанию.
        /// </summary>
        public void ResetModule()
        {
            Kernel = new StandardKernel(Module);
        }

        /// <summary>
        /// Сменить текущий модуль
        /// </summary>
        /// <param name="ninjectModule">Новый модуль ядра зависимостей</param>
        public void SetModule(NinjectModule ninjectModule)
        {
            Kernel = new StandardKernel(ninjectModule);
        }
        
        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Module?.Dispose();
            }
        }

        ~NinjectController()
        {
            Dispose(false);
        }
    }
}
