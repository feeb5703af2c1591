// Replacement on this machine for the config server the game downloads from (Configuration.configServer): serves a folder's files over HTTP on 127.0.0.1; port 0 takes a free port.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public sealed class ConfigServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string root;

    public string Url { get; }

    public ConfigServer(string folder, int port = 0)
    {
        root = Path.GetFullPath(folder) + Path.DirectorySeparatorChar;
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
            bool found = file.StartsWith(root, StringComparison.Ordinal) && File.Exists(file);
            context.Response.StatusCode = found ? 200 : 404;
            if (found)
            {
                byte[] body = File.ReadAllBytes(file);
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        listener.Close();
    }
}
