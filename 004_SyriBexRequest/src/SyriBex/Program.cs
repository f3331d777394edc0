/*
 * Starts the web service: the database layer is initialized first, then a host is built with
 * controllers from PlatformController's assembly, a memory cache and the HTTP context accessor,
 * and ServiceUtils receives the host before it runs.
 */
using Bravalia.Platform.DbUtils;
using Bravalia.Platform.Utils;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace SyriBex
{
    public class Program
    {
        public static void Main(string[] args)
        {
            DbContext.Initialize();
            // AllowSynchronousIO lets code use blocking reads and writes on request and response
            // bodies, which Kestrel otherwise rejects with an exception.
            IWebHost host = WebHost.CreateDefaultBuilder(args)
                .ConfigureKestrel(options => options.AllowSynchronousIO = true)
                .ConfigureServices(services =>
                {
                    services.AddControllers().AddApplicationPart(typeof(PlatformController).Assembly);
                    services.AddMemoryCache();
                    services.AddHttpContextAccessor();
                })
                .Configure(app =>
                {
                    // This needs the accessor that AddHttpContextAccessor registered;
                    // GetRequiredService throws if it is absent.
                    Cookies.Configure(app.ApplicationServices.GetRequiredService<IHttpContextAccessor>());
                    app.UseRouting();
                    app.UseEndpoints(endpoints => endpoints.MapControllers());
                })
                .Build();
            ServiceUtils.Utils.Initialize(host);
            host.Run();
        }
    }
}
