/*
 * Starts a minimal ASP.NET Core host that serves gRPC over HTTP/2 on a loopback port chosen by the
 * system. The given service instances are registered so the mapped services resolve to them, and
 * the bound address is reported. Disposing stops the host first and then disposes it.
 */
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;

namespace Tests.GrpcAdapters;

/// <summary>
/// An in-process gRPC server on a free port of this machine, hosting the given services.
/// </summary>
internal sealed class TestServer : IAsyncDisposable
{
    private readonly WebApplication _app;

    private TestServer(WebApplication app, string address)
    {
        _app = app;
        Address = address;
    }

    public string Address { get; }

    public static async Task<TestServer> StartAsync(Action<WebApplication> mapServices, params object[] services)
    {
        var builder = WebApplication.CreateSlimBuilder();
        // Port 0 lets the system pick a free port. Only HTTP/2 is offered, the protocol gRPC runs
        // on, and no TLS is set up.
        builder.WebHost.ConfigureKestrel(options =>
            options.Listen(IPAddress.Loopback, 0, listen => listen.Protocols = HttpProtocols.Http2));
        builder.Services.AddGrpc();
        foreach (var service in services)
        {
            // Each instance is registered under its concrete type, so MapGrpcService of that type
            // uses it and a test can read the state it records.
            builder.Services.AddSingleton(service.GetType(), service);
        }

        var app = builder.Build();
        mapServices(app);
        await app.StartAsync();
        // The addresses feature holds the actual bound port only after StartAsync; the first
        // address is used.
        var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        return new TestServer(app, address);
    }

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
