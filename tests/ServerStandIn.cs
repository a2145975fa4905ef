using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// Konstanten's addresses and paths are static: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace swiss.norrivio.swissqrcodereader.Tests;

/// <summary>
/// Stand-in for the project's server on 127.0.0.1: answers each path with the given status and text, others with 404.
/// </summary>
public sealed class ServerStandIn : IDisposable
{
    private readonly HttpListener _listener = new();

    public string Adresse { get; } = $"http://127.0.0.1:{FreierPort()}";

    public ServerStandIn(Dictionary<string, (int Status, string Text)> antworten)
    {
        _listener.Prefixes.Add(Adresse + "/");
        _listener.Start();
        Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                var kontext = await _listener.GetContextAsync();
                var (status, text) = antworten.GetValueOrDefault(kontext.Request.Url!.AbsolutePath, (404, ""));
                kontext.Response.StatusCode = status;
                await kontext.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(text));
                kontext.Response.Close();
            }
        });
    }

    public static int FreierPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose() => _listener.Close();
}
