using System;
using System.Collections.Generic;
using System.Linq;
using TestPlugin.App.Cache;

namespace TestPlugin.App.Queues
{
    /// <summary>
    ///     Класс, для работы с кэширумой очередью, сделано, для того чтобы, не сломать порядок очереди после перезапуска
    ///     плагина.
    /// </summary>
    /// <typeparam name="T">Объект помещаемый в кэшируемую очередь.</typeparam>
    public class CachedQueue<T> : ICachedQueue<T>
        where T : class
    {
        /// <summary>
        ///     Кэш.
        /// </summary>
        private ICache<T> Cache { get; set; }

        /// <summary>
        /// Every key in the cache's region is parsed as long. The region must hold only keys
        /// written by this queue, or FormatException follows.
        /// </summary>
        public CachedQueue(ICache<T> cache)
        {
            Cache = cache;
        }

        /// <summary>
        ///     Добавляет объект в конец очереди.
        /// </summary>
        /// <param name="item"></param>
        public void Enqueue(T item)
        {
            // The key is the current tick count, or one past the largest key. With keys 100 and
            // 105 and a clock at 103, the key is 106, so order holds if the clock goes back. An
            // empty cache gives max(now, 1).
            var ticks       = Math.Max(DateTime.Now.Ticks, Cache.GetKeys().Select(key => long.Parse(key)).DefaultIfEmpty().Max() + 1);
            var indexString = ticks.ToString();

            Cache.Set(indexString, item);
        }

        /// <summary>
        ///     Возвращает объект помещенный первым в кэширумую очередь без его удаления.
        /// </summary>
        /// <returns>Первый объект из сословаря.</returns>
        public T Peek()
        {
            var items = Cache.GetAll();

            if (!items.Any())
            {
                return default;
            }

            // Keys are sorted as numbers. As strings, "9" would sort after "10".
            var objects = items.Select(item => new { Index = long.Parse(item.Key), Value = item.Value });

            if (objects is null)
            {
                return default;
            }

            var orderedObjects = objects.OrderBy(item => item.Index);

            if (orderedObjects is null)
            {
                return default;
            }

            return orderedObjects.FirstOrDefault().Value;
        }

        /// <summary>
        ///     Извлекает объект первый объект в кэширумой очереди.
        /// </summary>
        /// <returns>Первый объект из сословаря.</returns>
        public T Dequeue()
        {
            try
            {
                var index = Cache.GetKeys()
                                 .Select(key => long.Parse(key));

                if (index is null || !index.Any())
                {
                    return default;
                }

                // The smallest key is the oldest entry.
                var min    = index.Min();
                var minKey = min.ToString();

                // The value is read before removal, so a failed read leaves the entry in the
                // cache.
                var dequeuedItem = Peek();

                Cache.Remove(minKey);

                return dequeuedItem;
            }
            catch (System.InvalidOperationException)
            {
                // An InvalidOperationException here yields null instead of propagating.
                return default;
            }
        }

        /// <summary>
        ///     Проверяет наличие значения, удовлетворяющего функции
        /// </summary>
        /// <param name="func">функция возвращающая TRUE</param>
        public bool Contains(System.Func<T, bool> func)
        {
            return Cache.Contains(func);
        }
    }
}
