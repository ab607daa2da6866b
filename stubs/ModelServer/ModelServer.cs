// Stand-in for the app's model server, on 127.0.0.1 (the app reaches it through http_proxy):
// GET /3DModelsAndroid/NAME answers the file NAME of the models folder (404 when there is none);
// GET /api/v1/3d/service/designer/addModel/DESIGNER?modelName=NAME answers 200 and prints
// "addModel DESIGNER NAME".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class ModelServer : IDisposable
{
    readonly TcpListener listener;
    readonly string folder;
    readonly TextWriter log;
    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public ModelServer(int port, string folder, TextWriter log)
    {
        this.folder = Path.GetFullPath(folder);
        this.log = log;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(Accept);
    }

    async Task Accept()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var request = reader.ReadLine()?.Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            if (request == null || request.Length < 2) return;
            var target = request[1];
            var uri = Uri.TryCreate(target, UriKind.Absolute, out var u) ? u : new Uri("http://localhost" + target);
            var path = Uri.UnescapeDataString(uri.AbsolutePath);
            int status = 404; byte[] body = new byte[0];
            const string models = "/3DModelsAndroid/", addModel = "/api/v1/3d/service/designer/addModel/";
            if (path.StartsWith(models))
            {
                var file = Path.GetFullPath(Path.Combine(folder, path.Substring(models.Length)));
                if (file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file)) { status = 200; body = File.ReadAllBytes(file); }
            }
            else if (path.StartsWith(addModel))
            {
                var name = uri.Query.StartsWith("?modelName=") ? Uri.UnescapeDataString(uri.Query.Substring(11)) : "";
                lock (log) log.WriteLine("addModel " + path.Substring(addModel.Length) + " " + name);
                status = 200;
            }
            lock (log) log.WriteLine($"GET {path} {status}");
            var head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : "Not Found")}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(body);
        }
    }

    public void Dispose() => listener.Stop();

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        var folder = args.Length > 1 ? args[1] : "stubs/models";
        using var server = new ModelServer(port, folder, Console.Out);
        Console.WriteLine($"serving {folder} on 127.0.0.1:{server.Port}");
        Console.Out.Flush();
        new System.Threading.ManualResetEvent(false).WaitOne();
    }
}
