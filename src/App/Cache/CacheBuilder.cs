/*
 * Collects cache settings through chained setters that each return the same builder, then copies
 * the current values into a new Cache<T> when GetCache is called. The constructor fills in
 * defaults, so any setter may be skipped. Values are read only at build time, so later setter
 * calls do not touch caches already built, except that the JSON settings object is handed over by
 * reference.
 */
using Newtonsoft.Json;
using Serilog;
using System;

namespace TestPlugin.App.Cache
{
    /// <summary>
    /// CacheBuilder
    /// </summary>
    public class CacheBuilder
    {
        public CacheBuilder()
        {
            _folderPath             = "cache";
            // A fresh GUID per builder puts caches from two separate builders in different regions
            // unless SetRegionName is used.
            _regionName             = Guid.NewGuid().ToString();
            _cleanInterval          = TimeSpan.FromDays(2);
            // Serialize keeps writing repeated references, and Replace makes deserialization
            // overwrite constructor-created collections instead of appending to them.
            _jsonSerializerSettings = new JsonSerializerSettings
                                      {
                                          ReferenceLoopHandling  = ReferenceLoopHandling.Serialize,
                                          ObjectCreationHandling = ObjectCreationHandling.Replace
                                      };
        }

        public CacheBuilder SetFolderPath(string folderPath)
        {
            _folderPath = folderPath;
            return this;
        }

        public CacheBuilder SetRegionName(string regionName)
        {
            _regionName = regionName;
            return this;
        }

        public CacheBuilder SetCleanInterval(TimeSpan cleanInterval)
        {
            _cleanInterval = cleanInterval;
            return this;
        }

        /// <summary>
        /// If this is never called the logger stays null, and the cache skips its log calls.
        /// </summary>
        public CacheBuilder SetLogger(ILogger logger)
        {
            _logger = logger;
            return this;
        }

        public CacheBuilder SetJsonSerializerSettings(JsonSerializerSettings jsonSerializerSettings)
        {
            _jsonSerializerSettings = jsonSerializerSettings;
            return this;
        }

        /// <summary>
        /// Each call builds a new cache, and calling it with different T on one builder puts both
        /// types in the same region and folder.
        /// </summary>
        public ICache<T> GetCache<T>()
            where T : class
        {
            return new Cache<T>
                   {
                       FolderPath             = _folderPath,
                       RegionName             = _regionName,
                       CleanInterval          = _cleanInterval,
                       JsonSerializerSettings = _jsonSerializerSettings,
                       Logger                 = _logger
                   };
        }

        #region field

        private string _folderPath;

        private string _regionName;

        private TimeSpan _cleanInterval;

        private ILogger _logger;

        private JsonSerializerSettings _jsonSerializerSettings;

        #endregion // field
    }
}
