// Замена библиотеки Ninject: небольшое рабочее ядро зависимостей.
// Только то, что вызывает плагин: модули, Bind<T>().ToMethod(...), InSingletonScope(), Get<T>().
using System;
using System.Collections.Generic;
using Ninject.Modules;

namespace Ninject
{
    /// <summary>
    /// Ядро зависимостей
    /// </summary>
    public interface IKernel
    {
        Binding<T> Bind<T>();

        T Get<T>();
    }

    /// <summary>
    /// Привязка типа к способу получения его значения
    /// </summary>
    public class Binding<T>
    {
        private readonly object _lock = new object();

        private Func<IKernel, T> _method;

        private bool _isSingleton;

        private bool _isCreated;

        private T _instance;

        public Binding<T> ToMethod(Func<IKernel, T> method)
        {
            _method = method;
            return this;
        }

        public void InSingletonScope()
        {
            _isSingleton = true;
        }

        internal T Get(IKernel kernel)
        {
            if (!_isSingleton)
            {
                return _method(kernel);
            }

            lock (_lock)
            {
                if (!_isCreated)
                {
                    _instance = _method(kernel);
                    _isCreated = true;
                }

                return _instance;
            }
        }
    }

    /// <summary>
    /// Ядро зависимостей, загружающее модули
    /// </summary>
    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, object> _bindings = new Dictionary<Type, object>();

        public StandardKernel(params NinjectModule[] modules)
        {
            foreach (var module in modules)
            {
                module.OnLoad(this);
            }
        }

        /// <summary>
        /// Привязывает тип; новая привязка того же типа заменяет прежнюю.
        /// </summary>
        public Binding<T> Bind<T>()
        {
            var binding = new Binding<T>();

            lock (_bindings)
            {
                _bindings[typeof(T)] = binding;
            }

            return binding;
        }

        public T Get<T>()
        {
            object binding;

            lock (_bindings)
            {
                if (!_bindings.TryGetValue(typeof(T), out binding))
                {
                    throw new InvalidOperationException($"No binding for type '{typeof(T).FullName}'.");
                }
            }

            return ((Binding<T>) binding).Get(this);
        }
    }
}

namespace Ninject.Modules
{
    /// <summary>
    /// Модуль привязок, загружаемый в ядро
    /// </summary>
    public abstract class NinjectModule : IDisposable
    {
        public IKernel Kernel { get; private set; }

        public abstract void Load();

        protected Binding<T> Bind<T>()
        {
            return Kernel.Bind<T>();
        }

        internal void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        public void Dispose()
        {
            Kernel = null;
        }
    }
}
