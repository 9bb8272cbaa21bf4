// Stand-in for the game's CDN and game server: one console program on 127.0.0.1.
// HTTP GET on any path returns the CDN config (config.json, or the file given as the second
// argument) with Server and Port set to this server's TLS port, where a WebSocket upgrade speaks
// the game protocol (see Game.cs). The TLS port is GAME_SERVER_TLS_PORT, or one the system picks;
// its certificate is made at start for 127.0.0.1 and written (PEM, no key) to the file that
// GAME_SERVER_CERT names, which the BestHTTP stand-in then trusts.
// Start: dotnet run --project stubs/GameServer -- PORT [CONFIG_PATH]
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class Program
{
    /// <summary>
    /// Replies go out as text frames (the client's OnMessage); requests are read as text or binary.
    /// </summary>
    private const WebSocketMessageType ReplyFrameType = WebSocketMessageType.Text;

    private static int _port;
    private static int _tlsPort;
    private static string _configPath;
    private static int _connectionCount;
    private static readonly Game _game = new Game();

    public static async Task<int> Main(string[] args)
    {
        if (args.Length < 1 || !int.TryParse(args[0], out _port) || _port < 0 || _port > 65535)
        {
            Console.Error.WriteLine("usage: GameServer PORT [CONFIG_PATH]");
            return 2;
        }
        _configPath = args.Length > 1 ? Path.GetFullPath(args[1]) : Path.Combine(AppContext.BaseDirectory, "config.json");

        int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_TLS_PORT"), out _tlsPort);
        X509Certificate2 certificate = MakeCertificate();
        string certFile = Environment.GetEnvironmentVariable("GAME_SERVER_CERT");
        if (!string.IsNullOrEmpty(certFile))
        {
            File.WriteAllText(certFile, certificate.ExportCertificatePem());
        }

        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(options =>
        {
            options.Listen(IPAddress.Loopback, _port);
            options.Listen(IPAddress.Loopback, _tlsPort, listen => listen.UseHttps(certificate));
        });
        WebApplication app = builder.Build();
        app.UseWebSockets();
        app.Run(HandleAsync);

        await app.StartAsync();
        // With port 0 the system picks one; report the one really bound.
        foreach (string address in app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses)
        {
            Uri uri = new Uri(address);
            if (uri.Scheme == "https") _tlsPort = uri.Port; else _port = uri.Port;
        }
        Console.WriteLine("config: " + _configPath);
        Console.WriteLine("GameServer listening on 127.0.0.1:" + _port + ", game socket over TLS on 127.0.0.1:" + _tlsPort);
        await app.WaitForShutdownAsync();
        return 0;
    }

    private static async Task HandleAsync(HttpContext context)
    {
        if (context.WebSockets.IsWebSocketRequest)
        {
            if (!context.Request.IsHttps)
            {
                Console.WriteLine("WS refused: not over TLS");
                context.Response.StatusCode = 400;
                return;
            }
            using (System.Net.WebSockets.WebSocket socket = await context.WebSockets.AcceptWebSocketAsync())
            {
                await ServeSocketAsync(socket, Interlocked.Increment(ref _connectionCount));
            }
            return;
        }

        string path = context.Request.Method + " " + context.Request.Path;
        if (!File.Exists(_configPath))
        {
            Console.WriteLine("HTTP " + path + " -> 404 (no config file " + _configPath + ")");
            context.Response.StatusCode = 404;
            await context.Response.WriteAsync("config not found");
            return;
        }
        string text = File.ReadAllText(_configPath);
        string body = text;
        try
        {
            JsonObject config = JsonNode.Parse(text) as JsonObject;
            if (config != null)
            {
                config["Server"] = "127.0.0.1";
                config["Port"] = _tlsPort;
                body = config.ToJsonString(Game.JsonOptions);
            }
        }
        catch (Exception)
        {
            // Not JSON: served as it is, so a client can be shown a broken config.
        }
        byte[] data = Encoding.UTF8.GetBytes(body);
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.ContentLength = data.Length;
        Console.WriteLine("HTTP " + path + " -> 200 config (" + data.Length + " bytes)" + (body == text ? " as written" : ""));
        await context.Response.Body.WriteAsync(data, 0, data.Length);
    }

    private static async Task ServeSocketAsync(System.Net.WebSockets.WebSocket socket, int id)
    {
        Console.WriteLine("WS #" + id + " open");
        Session session = new Session();
        byte[] buffer = new byte[8192];
        MemoryStream message = new MemoryStream();
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                    Console.WriteLine("WS #" + id + " closed by client");
                    return;
                }
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage)
                {
                    continue;
                }
                string request = Encoding.UTF8.GetString(message.ToArray());
                message.SetLength(0);
                Console.WriteLine("WS #" + id + " <- " + Brief(request));
                string reply = _game.Handle(session, request);
                if (reply == null)
                {
                    continue;
                }
                Console.WriteLine("WS #" + id + " -> " + Brief(reply));
                byte[] data = Encoding.UTF8.GetBytes(reply);
                await socket.SendAsync(new ArraySegment<byte>(data), ReplyFrameType, true, CancellationToken.None);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("WS #" + id + " dropped: " + ex.Message);
        }
    }

    /// <summary>A self-signed certificate for 127.0.0.1 and localhost, made anew at each start.</summary>
    private static X509Certificate2 MakeCertificate()
    {
        using (RSA key = RSA.Create(2048))
        {
            CertificateRequest request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
            names.AddIpAddress(IPAddress.Loopback);
            names.AddDnsName("localhost");
            request.CertificateExtensions.Add(names.Build());
            using (X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.Now.AddMinutes(-5), DateTimeOffset.Now.AddDays(30)))
            {
                return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pkcs12), null);
            }
        }
    }

    private static string Brief(string text)
    {
        return text.Length <= 300 ? text : text.Substring(0, 300) + "...";
    }
}
