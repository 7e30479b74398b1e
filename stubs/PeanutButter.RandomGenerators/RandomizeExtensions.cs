// Замена библиотеки PeanutButter.RandomGenerators: только Randomize(), которую вызывает плагин.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeanutButter.RandomGenerators
{
    public static class RandomizeExtensions
    {
        private static readonly Random Random = new Random();

        /// <summary>
        /// Возвращает элементы последовательности в случайном порядке.
        /// </summary>
        public static IEnumerable<T> Randomize<T>(this IEnumerable<T> source)
        {
            lock (Random)
            {
                return source.OrderBy(item => Random.Next()).ToList();
            }
        }
    }
}
