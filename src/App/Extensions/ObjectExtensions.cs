/*
 * Serialization helpers that render any object as JSON text or a class instance as XML text.
 */
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace TestPlugin.App.Extensions
{
    public static class ObjectExtensions
    {
        public static string ToJson(
            this         object    source,
            Formatting formatting = Formatting.Indented)
        {
            // Nulls are written out, a reference loop drops the repeated member instead of
            // throwing, no $id/$ref markers are added, and the output is indented unless the
            // caller asks otherwise.
            var settings = new JsonSerializerSettings
                           {
                               Formatting               = formatting,
                               NullValueHandling        = NullValueHandling.Include,
                               ReferenceLoopHandling    = ReferenceLoopHandling.Ignore,
                               PreserveReferencesHandling = PreserveReferencesHandling.None,
                               ObjectCreationHandling   = ObjectCreationHandling.Replace
                           };

            // A null source yields an empty string rather than the JSON literal null.
            return source != null
                       ? JsonConvert.SerializeObject(source, settings)
                       : string.Empty;
        }

        public static string ToXML<T>(this T source)
            where T : class
        {
            var serializer = new XmlSerializer(typeof(T));

            // Because the target is a StringWriter, the XML declaration states UTF-16, the
            // encoding of .NET strings.
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, source);
                return writer.ToString();
            }
        }
    }
}
