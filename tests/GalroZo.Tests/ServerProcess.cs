using System.Diagnostics;

namespace GalroZo.Tests;

/// <summary>
/// Starts the built server from out/Server as its own process, as its users start it, and stops
/// it when the tests are done.
/// </summary>
public sealed class ServerProcess : IDisposable
{
    public static readonly string RepositoryRoot = FindRepositoryRoot();

    private readonly Process _process;

    public HttpClient Client { get; } = new() { BaseAddress = new Uri("http://localhost:7001") };

    public ServerProcess()
    {
        var folder = Path.Combine(RepositoryRoot, "out", "Server");
        var start = new ProcessStartInfo("dotnet", "GalroZo.Server.dll")
        {
            WorkingDirectory = folder,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        _process = Process.Start(start)!;
        _process.OutputDataReceived += (_, _) => { };
        _process.ErrorDataReceived += (_, _) => { };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();

        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            try
            {
                if (Client.GetAsync("/api/health").Result.IsSuccessStatusCode)
                {
                    return;
                }
            }
            catch (AggregateException) when (!_process.HasExited && DateTime.UtcNow < deadline)
            {
            }

            Thread.Sleep(200);
        }
    }

    public void Dispose()
    {
        _process.Kill(entireProcessTree: true);
        _process.WaitForExit();
        Client.Dispose();
    }

    private static string FindRepositoryRoot()
    {
        var folder = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(folder.FullName, "GalroZo.sln")))
        {
            folder = folder.Parent!;
        }

        return folder.FullName;
    }
}
