using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The web API stand-in (stubs/Backend), started once for the tests that need it, on a free port of this machine with
/// the shipped seed; GAME_API_URL points the game at it.
/// </summary>
public sealed class Backend : IDisposable
{
    public static readonly string Root = FindRoot();
    readonly Process process;

    public Backend()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string url = "http://127.0.0.1:" + port;
        process = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(Root, "stubs/Backend/bin/Debug/net10.0/Backend.dll"), "--urls", url, "--seed", Path.Combine(Root, "stubs/Backend/seed.json") },
            RedirectStandardOutput = true,
            RedirectStandardError = true
        });
        process.OutputDataReceived += (s, e) => { };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        Environment.SetEnvironmentVariable("GAME_API_URL", url + "/public/");
        using (var http = new HttpClient())
            for (int i = 0; i < 300; i++)
            {
                try
                {
                    if (http.GetAsync(url + "/public/student/username?user_name=nobody").Result.IsSuccessStatusCode) return;
                }
                catch (AggregateException) { }
                Thread.Sleep(100);
            }
        throw new InvalidOperationException("The backend did not start.");
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>Runs frames (and waits in real time for the answers) until the web request is done.</summary>
    public static void Await()
    {
        for (int i = 0; i < 500 && RequestsManager.Instance.busy; i++)
        {
            Thread.Sleep(10);
            Engine.Step(0.02f);
        }
        Assert.False(RequestsManager.Instance.busy);
    }

    /// <summary>A student made by the web API's registration request alone, with the password 1234.</summary>
    public static void Register(string userName)
    {
        using (var http = new HttpClient())
            http.PostAsync(Environment.GetEnvironmentVariable("GAME_API_URL") + "student/0",
                new FormUrlEncodedContent(new Dictionary<string, string> { ["user_name"] = userName, ["password"] = "1234" })).Wait();
    }

    /// <summary>Points the game's web API calls at a web server of this machine that answers the next request with an HTML error page.</summary>
    public static void ErrorPage()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        server.GetContextAsync().ContinueWith(request =>
        {
            byte[] page = System.Text.Encoding.UTF8.GetBytes("<html><body><h1>500 Internal Server Error</h1></body></html>");
            request.Result.Response.StatusCode = 500;
            request.Result.Response.OutputStream.Write(page, 0, page.Length);
            request.Result.Response.Close();
            server.Stop();
        });
        RequestsManager.Instance.hostname = url + "public/";
    }

    public void Dispose()
    {
        process.Kill(true);
        process.Dispose();
    }
}

[CollectionDefinition("Backend")]
public class BackendCollection : ICollectionFixture<Backend> { }
