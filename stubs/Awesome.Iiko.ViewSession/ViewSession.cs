// Заглушка Awesome.Iiko.ViewSession: показывает одно окно WPF вместо прежнего и закрывает его.
using System;
using System.Windows;
using Awesome.Iiko.ViewSession.Enums;

namespace Awesome.Iiko.ViewSession
{
    public interface IViewSession
    {
        void ShowView(Func<Window> generator);

        void Close();
    }

    public class ViewSession : IViewSession
    {
        private Window _window;

        public ViewSession(ProcessAttachingType attachingType)
        {
        }

        /// <summary>
        /// Создаёт окно генератором и показывает его вместо показанного.
        /// </summary>
        public void ShowView(Func<Window> generator)
        {
            var window = generator();
            _window?.Close();
            _window = window;
            _window.Show();
        }

        public void Close()
        {
            _window?.Close();
            _window = null;
        }
    }
}

namespace Awesome.Iiko.ViewSession.Enums
{
    public enum ProcessAttachingType
    {
    }
}
