/*
 * Contract for a typed store of string-keyed values in a named region and folder, with key lookup,
 * removal, full listing and search by predicate.
 */
using System;
using System.Collections.Generic;

namespace TestPlugin.App.Cache
{
    /// <summary>
    /// ICache
    /// </summary>
    public interface ICache<TValue> where TValue : class
    {
        #region Properties

        string RegionName { get; }

        string FolderPath { get; }

        TimeSpan CleanInterval { get; }

        #endregion

        void Clear();

        void Remove(string key);

        IEnumerable<string> GetKeys();

        IDictionary<string, TValue> GetAll();

        TValue Get(string key);

        void Set(string key, TValue value);

        bool Contains(string key);

        /// <summary>
        /// Tests stored values, not keys, and is true once any value satisfies func.
        /// </summary>
        bool Contains(Func<TValue, bool> func);
    }
}
