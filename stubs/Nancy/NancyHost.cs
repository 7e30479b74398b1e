// Часть замены Nancy: самостоятельный хост на HttpListener.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Nancy.Bootstrapper;

namespace Nancy.Hosting.Self
{
    public class UrlReservations
    {
        public bool CreateAutomatically { get; set; }
    }

    public class HostConfiguration
    {
        /// <summary>
        /// Слушать все адреса машины вместо localhost.
        /// </summary>
        public bool RewriteLocalhost { get; set; }

        public Action<Exception> UnhandledExceptionCallback { get; set; }

        public UrlReservations UrlReservations { get; set; }
    }

    public class NancyHost : IDisposable
    {
        private readonly HostConfiguration _configuration;

        private readonly HttpListener _listener = new HttpListener();

        private readonly Pipelines _pipelines = new Pipelines();

        private Type[] _moduleTypes;

        private DefaultNancyBootstrapper _bootstrapper;

        public NancyHost(HostConfiguration configuration, params Uri[] baseUris)
        {
            _configuration = configuration;

            foreach (var uri in baseUris)
            {
                var host = configuration.RewriteLocalhost && uri.IsLoopback ? "+" : uri.Host;
                _listener.Prefixes.Add($"{uri.Scheme}://{host}:{uri.Port}{uri.AbsolutePath.TrimEnd('/')}/");
            }
        }

        public void Start()
        {
            _moduleTypes = DefaultNancyBootstrapper.FindTypes<NancyModule>().ToArray();
            var bootstrapperType = DefaultNancyBootstrapper.FindTypes<DefaultNancyBootstrapper>().FirstOrDefault();
            _bootstrapper = (DefaultNancyBootstrapper) Activator.CreateInstance(bootstrapperType ?? typeof(DefaultNancyBootstrapper));
            _bootstrapper.Startup(_pipelines);

            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext listenerContext;

                try
                {
                    listenerContext = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(state => Handle(listenerContext));
            }
        }

        private void Handle(HttpListenerContext listenerContext)
        {
            var request = listenerContext.Request;
            var context = new NancyContext
            {
                Request = new Request
                {
                    Method = request.HttpMethod,
                    Url = request.Url,
                    UserHostAddress = request.RemoteEndPoint?.Address.ToString(),
                    Headers = request.Headers.AllKeys.ToDictionary(key => key, key => request.Headers[key]),
                    Cookies = request.Cookies.Cast<Cookie>().ToDictionary(cookie => cookie.Name, cookie => cookie.Value),
                    Form = new DynamicDictionary(HttpUtility.ParseQueryString(
                        request.HasEntityBody ? new StreamReader(request.InputStream).ReadToEnd() : string.Empty)),
                    Query = new DynamicDictionary(request.QueryString)
                }
            };

            try
            {
                _bootstrapper.ConfigureRequest(context);
                context.Response = Dispatch(context);
            }
            catch (Exception e)
            {
                _configuration.UnhandledExceptionCallback?.Invoke(e);
                context.Response = new Response { Contents = e.Message }.WithStatusCode(HttpStatusCode.InternalServerError);
            }

            _pipelines.AfterRequest?.Invoke(context);

            var body = Encoding.UTF8.GetBytes(context.Response.Contents ?? string.Empty);
            var response = listenerContext.Response;
            response.StatusCode = (int) context.Response.StatusCode;
            response.ContentType = context.Response.ContentType ?? "text/plain; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>
        /// Находит модуль с маршрутом GET запроса, выполняет его Before, затем маршрут.
        /// </summary>
        private Response Dispatch(NancyContext context)
        {
            var path = context.Request.Url.AbsolutePath;

            foreach (var moduleType in _moduleTypes)
            {
                var module = (NancyModule) Activator.CreateInstance(moduleType);

                if (context.Request.Method != "GET" || !module.Routes.TryGetValue(path, out var route))
                {
                    continue;
                }

                module.Context = context;
                var result = module.Before?.Invoke(context) ?? route(new DynamicDictionary(new System.Collections.Specialized.NameValueCollection()));

                return result as Response ?? module.Response.AsText(result?.ToString());
            }

            return new Response { Contents = "Not found" }.WithStatusCode(HttpStatusCode.NotFound);
        }
    }
}
