/*
 * Filters a string dictionary into a new one that keeps only entries whose key and value both hold
 * visible text.
 */
using System.Collections.Generic;
using System.Linq;

namespace TestPlugin.App.Extensions
{
    public static class DictionaryExtensions
    {
        public static IDictionary<string, string> GetWithoutNull(this IDictionary<string, string> value)
        {
            // Null, empty and whitespace-only strings all count as missing: {"a":" ", "b":"x"}
            // yields {"b":"x"}.
            return value
                .Where(item => !string.IsNullOrWhiteSpace(item.Key))
                .Where(item => !string.IsNullOrWhiteSpace(item.Value))
                .ToDictionary(
                    item => item.Key,
                    i => i.Value);
        }
    }
}
