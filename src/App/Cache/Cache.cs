using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using TestPlugin.App.Extensions;

namespace TestPlugin.App.Cache
{
    /// <summary>
    ///     Реализация кеширования с помощью стандартных средств windows,
    ///     для кеширования объекта он должен быть сериализован.
    /// </summary>
    /// <typeparam name="TValue">Тип кэшируемых объектов</typeparam>
    public class Cache<TValue> : ICache<TValue>
        where TValue : class
    {
        #region Properties

        /// <summary>
        /// Keys written by CachedQueue live in this region, so clearing or reusing the region
        /// affects that queue too.
        /// </summary>
        public string RegionName { get; internal set;  }

        public string FolderPath { get; internal set; }

        /// <summary>
        /// Serves two roles: the FileCache clean interval and the lifetime of every entry written
        /// by Set.
        /// </summary>
        public TimeSpan CleanInterval { get; internal set; }

        public ILogger Logger { get; internal set; }

        internal JsonSerializerSettings JsonSerializerSettings { get; set; }

        /// <summary>
        ///     Файловый кеш
        /// </summary>
        private FileCache FileCache => new FileCache(FolderPath, false, CleanInterval);

        /// <summary>
        ///     Время на которое будут сохранены данные
        /// </summary>
        private DateTimeOffset AbsoluteExpiration => DateTimeOffset.Now.Add(CleanInterval);

        #endregion

        #region Public methods

        /// <summary>
        /// Flush is given RegionName, so it clears only this region's entries in the folder.
        /// </summary>
        public void Clear()
        {
            // FileCache is a new instance on every property read, so this object keeps nothing
            // between calls.
            FileCache.Flush(RegionName);

            Logger?.Information(
                "Cache call '{Method}' \nfrom '{RegionName}'",
                nameof(Clear),
                RegionName);
        }

        /// <summary>
        ///     Удаляет значение из кеша
        /// </summary>
        /// <param name="key">ключ</param>
        public void Remove(string key)
        {
            FileCache.Remove(key, RegionName);

            Logger?.Information(
                "Cache call '{Method}' with key '{Key}' \nfrom '{RegionName}'",
                nameof(Remove),
                key,
                RegionName);
        }

        /// <summary>
        ///     Возращает все ключи содержиемого кэша
        /// </summary>
        /// <returns>коллекция ключей представленных строкой</returns>
        public IEnumerable<string> GetKeys()
        {
            return FileCache.GetKeys(RegionName);
        }

        /// <summary>
        ///     Возращает все valuse содержиемого кэша,
        ///     пустые значения пропускаются
        /// </summary>
        /// <returns>Словарь всех пар ключ / значение</returns>
        public IDictionary<string, TValue> GetAll()
        {
            // Set stores JSON strings. Entries that are not strings, have empty values or have
            // empty keys are dropped before deserializing.
            return FileCache.GetValues(GetKeys(), RegionName)
                           .ToDictionary(kv => kv.Key, kv => kv.Value as string)
                           .GetWithoutNull()
                           .ToDictionary(
                               i => i.Key,
                               i => JsonConvert.DeserializeObject<TValue>(
                                   i.Value,
                                   JsonSerializerSettings));
        }

        /// <summary>
        ///     Возращает значение из кеша
        /// </summary>
        /// <param name="key">ключ</param>
        /// <returns>Coрохраняемый объект</returns>
        public TValue Get(string key)
        {
            // ToString is applied to whatever FileCache returns. Null from FileCache stays null.
            var jsonValue = FileCache.Get(key, RegionName)
                                   ?.ToString();

            // Empty or whitespace text is treated like a missing key and returns null.
            if (string.IsNullOrWhiteSpace(jsonValue))
            {
                return null;
            }

            return JsonConvert.DeserializeObject<TValue>(jsonValue, JsonSerializerSettings);
        }

        /// <summary>
        ///     Помещает значение в кеш
        /// </summary>
        /// <param name="key">ключ</param>
        /// <param name="value">сохраняемый объект</param>
        public void Set(string key, TValue value)
        {
            // Set(key, null) stores the text "null". Get then deserializes it back to null.
            var jsonValue = JsonConvert.SerializeObject(value, JsonSerializerSettings);

            // Expiry is fixed at write time. With a 2-day CleanInterval, an entry expires 48 hours
            // after Set, whether it is read or not.
            FileCache.Set(key, jsonValue, AbsoluteExpiration, RegionName);

            // {@Value} destructures the original object into the log, not the JSON string.
            Logger?.Information(
                "Cache call '{Method}' with key '{Key}' \nvalue: {@Value}\nfrom '{RegionName}'",
                nameof(Set),
                key,
                value,
                RegionName);
        }

        /// <summary>
        ///     Проверяет наличие значения по ключу
        /// </summary>
        /// <param name="key">ключ</param>
        public bool Contains(string key)
        {
            return FileCache.Contains(key, RegionName);
        }

        /// <summary>
        ///     Проверяет наличия значения удволетворяющее лямда выражению/функции
        /// </summary>
        /// <param name="func">функция возвращающая TRUE</param>
        public bool Contains(Func<TValue, bool> func)
        {
            // Every value in the region is deserialized before func runs, so the cost grows with
            // the region size.
            return GetAll()
                   .Select(item => item.Value)
                   .Any(func);
        }

        #endregion
    }
}
