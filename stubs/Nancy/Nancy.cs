// Замена веб-фреймворка Nancy (с Nancy.Hosting.Self, Nancy.Bootstrapper, Nancy.TinyIoc, Nancy.Serilog)
// на HttpListener: только то, что вызывает плагин. Как и Nancy, сама находит в загруженных сборках
// модули (наследники NancyModule) и наследника DefaultNancyBootstrapper.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Nancy.Bootstrapper;
using Nancy.TinyIoc;

namespace Nancy
{
    public enum HttpStatusCode
    {
        OK = 200,
        BadRequest = 400,
        Unauthorized = 401,
        NotFound = 404,
        InternalServerError = 500
    }

    public class Response
    {
        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;

        public string ContentType { get; set; }

        public string Contents { get; set; }

        public Response WithStatusCode(HttpStatusCode statusCode)
        {
            StatusCode = statusCode;
            return this;
        }
    }

    public class ResponseFormatter
    {
        public Response AsText(string text, string contentType = "text/plain; charset=utf-8")
        {
            return new Response { Contents = text, ContentType = contentType };
        }
    }

    public class Request
    {
        public string Method { get; set; }

        public Uri Url { get; set; }

        public string UserHostAddress { get; set; }

        public IDictionary<string, string> Headers { get; set; }

        public IDictionary<string, string> Cookies { get; set; }

        public dynamic Form { get; set; }

        public dynamic Query { get; set; }
    }

    public class NancyContext
    {
        public Request Request { get; set; }

        public Response Response { get; set; }
    }

    /// <summary>
    /// Словарь значений запроса: отсутствующий ключ даёт значение, приводимое к null.
    /// </summary>
    public class DynamicDictionary : DynamicObject
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public DynamicDictionary(NameValueCollection values)
        {
            foreach (var key in values.AllKeys.Where(key => key != null))
            {
                _values[key] = values[key];
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            _values.TryGetValue(binder.Name, out var value);
            result = new DynamicDictionaryValue(value);
            return true;
        }
    }

    /// <summary>
    /// Значение запроса, явно приводимое к нужному типу разбором его текста.
    /// </summary>
    public class DynamicDictionaryValue
    {
        private readonly string _value;

        public DynamicDictionaryValue(string value)
        {
            _value = value;
        }

        public static explicit operator string(DynamicDictionaryValue value) => value._value;

        public static explicit operator int?(DynamicDictionaryValue value) =>
            value._value == null ? (int?) null : int.Parse(value._value, CultureInfo.InvariantCulture);

        public static explicit operator Guid?(DynamicDictionaryValue value) =>
            value._value == null ? (Guid?) null : Guid.Parse(value._value);

        public static explicit operator DateTimeOffset?(DynamicDictionaryValue value) =>
            value._value == null ? (DateTimeOffset?) null : DateTimeOffset.Parse(value._value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Модуль маршрутов; создаётся заново на каждый запрос.
    /// </summary>
    public abstract class NancyModule
    {
        internal Dictionary<string, Func<dynamic, object>> Routes { get; } = new Dictionary<string, Func<dynamic, object>>();

        public Func<NancyContext, Response> Before { get; set; }

        public NancyContext Context { get; internal set; }

        public Request Request => Context.Request;

        public ResponseFormatter Response { get; } = new ResponseFormatter();

        public void Get(string path, Func<dynamic, object> action)
        {
            Routes[path] = action;
        }
    }

    /// <summary>
    /// Начальная настройка приложения и запросов.
    /// </summary>
    public class DefaultNancyBootstrapper
    {
        internal void Startup(IPipelines pipelines)
        {
            ApplicationStartup(new TinyIoCContainer(), pipelines);
        }

        internal void ConfigureRequest(NancyContext context)
        {
            ConfigureRequestContainer(new TinyIoCContainer(), context);
        }

        protected virtual void ApplicationStartup(TinyIoCContainer container, IPipelines pipelines)
        {
        }

        protected virtual void ConfigureRequestContainer(TinyIoCContainer container, NancyContext context)
        {
        }

        /// <summary>
        /// Открытые неабстрактные наследники типа в загруженных сборках.
        /// </summary>
        internal static IEnumerable<Type> FindTypes<T>()
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(LoadableTypes)
                .Where(type => IsSubclass<T>(type) && type.IsVisible && !type.IsAbstract)
                .ToList();
        }

        private static bool IsSubclass<T>(Type type)
        {
            try
            {
                return type.IsSubclassOf(typeof(T));
            }
            catch (Exception)
            {
                // Тип, который не загружается (например, окно WPF под Mono), не модуль.
                return false;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null);
            }
        }
    }
}

namespace Nancy.Bootstrapper
{
    public interface IPipelines
    {
        Action<NancyContext> AfterRequest { get; set; }
    }

    internal class Pipelines : IPipelines
    {
        public Action<NancyContext> AfterRequest { get; set; }
    }
}

namespace Nancy.TinyIoc
{
    public class TinyIoCContainer
    {
        private readonly Dictionary<Type, Delegate> _factories = new Dictionary<Type, Delegate>();

        public void Register<T>(Func<TinyIoCContainer, IDictionary<string, object>, T> factory)
        {
            _factories[typeof(T)] = factory;
        }
    }
}

namespace Nancy.Serilog
{
    using global::Serilog;

    public static class SerilogNancyExtensions
    {
        /// <summary>
        /// Пишет в лог каждый запрос и его статус.
        /// </summary>
        public static void EnableSerilog(this IPipelines pipelines)
        {
            pipelines.AfterRequest += context => context.GetContextualLogger().Information(
                "HTTP {RequestMethod} {RequestUrl} responded {StatusCode}",
                context.Request.Method,
                context.Request.Url,
                (int) context.Response.StatusCode);
        }

        public static ILogger GetContextualLogger(this NancyContext context)
        {
            return Log.ForContext("RequestUrl", context.Request.Url);
        }
    }
}
