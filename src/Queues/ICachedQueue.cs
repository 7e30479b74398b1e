using System;

namespace TestPlugin.App.Queues
{
    /// <summary>
    ///     Интерфейс кэширумой очереди.
    /// </summary>
    /// <typeparam name="T">Объект помещаемый в кэшируемую очередь.</typeparam>
    public interface ICachedQueue<T> where T : class
    {
        /// <summary>
        ///     Добавляет объект в конец очереди.
        /// </summary>
        /// <param name="item"></param>
        void Enqueue(T item);

        /// <summary>
        ///     Извлекает объект первый объект в кэширумой очереди.
        /// </summary>
        /// <returns>Первый объект из сословаря.</returns>
        T Dequeue();

        /// <summary>
        ///     Возвращает объект первый объект в кэширумой очереди без удаления его.
        /// </summary>
        /// <returns>Первый объект из сословаря.</returns>
        T Peek();

        /// <summary>
        ///     Проверяет наличие значения, удовлетворяющего функции
        /// </summary>
        /// <param name="func">функция возвращающая TRUE</param>
        bool Contains(Func<T, bool> func);
    }
}
