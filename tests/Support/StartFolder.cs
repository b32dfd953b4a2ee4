using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GalveVan.Config;
using GalveVan.Logic.User;

namespace GalveVan.Tests
{
    /// <summary>
    /// A temporary start folder: ApplicationConfig's paths (built once at type load from the working
    /// directory) point into it until Dispose. Tests using it join the collection "ApplicationConfig".
    /// </summary>
    public class StartFolder : IDisposable
    {
        private static readonly string[] FIELDS = { "SYSTEM_START_DIR", "PATH_DB_GLOBAL", "DB_G_CONNECTION_STR", "PATH_PIC", "PATH_LOG" };
        private readonly object[] old = new object[FIELDS.Length];
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "gv-test-" + Guid.NewGuid().ToString("N"));

        public StartFolder()
        {
            Directory.CreateDirectory(Dir);
            string global = Path.Combine(Dir, @"Data\Global\global");
            object[] now = { Dir, global, string.Format("data source= {0}", global),
                Path.Combine(Dir, "Images"), Path.Combine(Dir, "LORBEFENLog") };
            for (int i = 0; i < FIELDS.Length; i++)
            {
                FieldInfo field = typeof(ApplicationConfig).GetField(FIELDS[i]);
                old[i] = field.GetValue(null);
                field.SetValue(null, now[i]);
            }
        }

        /// <summary>A seller named <paramref name="name"/> logs in: the databases are created and upgraded.</summary>
        public static User Login(string name)
        {
            User user = new User();
            user.Name = name;
            user.Sid = "sid-" + name;
            user.Status = UserStatus.SELLER;
            if (user.Login() != UserStatus.SELLER)
            {
                throw new InvalidOperationException("login failed: " + name);
            }
            return user;
        }

        public void Dispose()
        {
            for (int i = 0; i < FIELDS.Length; i++)
            {
                typeof(ApplicationConfig).GetField(FIELDS[i]).SetValue(null, old[i]);
            }
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>
    /// The shop-server stand-in (stubs/ShopServer) on a free port, reached through WebRequest.DefaultWebProxy
    /// as the program reaches it through its default-proxy setting.
    /// </summary>
    public class ShopStandIn : IDisposable
    {
        private readonly IWebProxy oldProxy = WebRequest.DefaultWebProxy;
        public readonly ShopServer.Server Server;

        public ShopStandIn() : this(null)
        {
        }

        /// <summary>Serves the state seeded from <paramref name="dataFile"/> (null: shop.json).</summary>
        public ShopStandIn(string dataFile)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new ShopServer.Server(port, dataFile);
            Server.Start();
            WebProxy proxy = new WebProxy("http://127.0.0.1:" + port);
            proxy.BypassProxyOnLocal = false;
            WebRequest.DefaultWebProxy = proxy;
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = oldProxy;
            Server.Stop();
        }
    }
}
