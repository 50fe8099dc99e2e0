/*
 * Three static helpers share one signature: each takes a handler, the downloader and shared ref
 * counters. Two build an HttpClient through the downloader's CreateHttpClient and set step to 4,
 * while the third builds nothing and only records a state.
 */
using System;
using System.Net.Http;
using NetSparkleUpdater;
using NetSparkleUpdater.Downloaders;

namespace TelbeVo.Services.AutoUpdate;

public partial class NavigliAppCastDownloader : WebRequestAppCastDataDownloader
{
    private static nint[] handles;

    private static System.Net.Http.HttpClient CreateClientWithHandler(ref int state, ref int step, ref int reserved, System.Net.Http.HttpClientHandler handler, NavigliAppCastDownloader downloader)
    {
        System.Net.Http.HttpClient client = downloader.CreateHttpClient(handler);
        step = 4;
        return client;
    }

    private static System.Net.Http.HttpClient SkipClientCreation(ref int state, ref int step, ref int reserved, System.Net.Http.HttpClientHandler handler, NavigliAppCastDownloader downloader)
    {
        // A non-null handler gives 0 * 1 + 1 = 1, a null handler gives 2.
        int t = (handler != null ? 0 : 1) * 1 + 1;
        state = t;
        return default(HttpClient);
    }

    private static System.Net.Http.HttpClient CreateTls12Client(ref int state, ref int step, ref int reserved, System.Net.Http.HttpClientHandler handler, NavigliAppCastDownloader downloader)
    {
        // The protocol is set on the handler before the client is created from it.
        handler.SslProtocols = System.Security.Authentication.SslProtocols.Tls12;
        System.Net.Http.HttpClient client = downloader.CreateHttpClient(handler);
        // This is the same step value that CreateClientWithHandler sets.
        step = 4;
        return client;
    }
}
