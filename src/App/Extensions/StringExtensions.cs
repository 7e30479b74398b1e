/*
 * Parses text back into objects, from XML with XmlSerializer or from JSON with Json.NET.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using TestPlugin.App.Models;

namespace TestPlugin.App.Extensions
{
    public static class StringExtensions
    {
        #region Public methods

        public static T GetObjectFromXML<T>(this string source)
            where T : class
        {
            var serializer = new XmlSerializer(typeof(T));

            using (var reader = new StringReader(source))
            {
                // DTDs in the input are skipped, and with no resolver no external documents or
                // entities are fetched during reading.
                var settings = new XmlReaderSettings
                               {
                                   DtdProcessing = DtdProcessing.Ignore,
                                   XmlResolver = null
                               };

                using (var xmlReader = XmlReader.Create(reader, settings))
                {
                    // XML that is malformed or does not match T makes Deserialize throw instead of
                    // returning null.
                    return (T) serializer.Deserialize(xmlReader);
                }
            }
        }

        public static T GetObjectFromJson<T>(this string source)
            where T : class
        {
            // Uses Json.NET's default settings, not the cache's configured ones, and a null source
            // throws.
            return JsonConvert.DeserializeObject<T>(source);
        }

        #endregion
    }
}
