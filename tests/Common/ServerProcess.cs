/*
 * Builds a fresh database with SQL scripts and runs the published server against it for as long as
 * a test fixture lives. The constructor's steps depend on their order. It points
 * GALROZO_SQLSERVER_DATA at a new temporary folder, creates and scripts the database, starts the
 * server with the same variable, then polls /api/health until the server answers. Dispose kills
 * the server, then deletes the folder.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;

namespace GalroZo.Tests;

/// <summary>
/// Starts the built server from out/Server as its own process, as its users start it, and stops
/// it when the tests are done. Its database is made by the setup's scripts, in a SQL Server
/// stand-in folder of the fixture's own.
/// </summary>
public sealed class ServerProcess : IDisposable
{
    public static readonly string RepositoryRoot = FindRepositoryRoot();

    private readonly Process _process;

    public HttpClient Client { get; } = new() { BaseAddress = new Uri("http://localhost:7001") };

    public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "galrozo-sql-" + Guid.NewGuid().ToString("N"));

    public ServerProcess()
    {
        // The variable is set for this process as well as passed to the server below, so the
        // scripts run here and the server use the same folder.
        Environment.SetEnvironmentVariable("GALROZO_SQLSERVER_DATA", DataFolder);
        Directory.CreateDirectory(Path.Combine(DataFolder, "MSSQLSERVER"));
        // Connects to master, since the GalroZo database does not exist until this batch runs.
        RunScript("master", "CREATE DATABASE [GalroZo]");
        foreach (var script in new[] { "GalroZo_script.sql", "GalroZo_seed.sql" })
        {
            RunScript("GalroZo", File.ReadAllText(Path.Combine(RepositoryRoot, "003_GalroZoServerSetup", "Database", script)));
        }

        var folder = Path.Combine(RepositoryRoot, "out", "Server");
        var start = new ProcessStartInfo("dotnet", "GalroZo.Server.dll")
        {
            WorkingDirectory = folder,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            Environment = { ["GALROZO_SQLSERVER_DATA"] = DataFolder }
        };
        _process = Process.Start(start)!;
        // Both streams are redirected and drained by empty handlers. Without this reading, the
        // server could block once an output pipe buffer fills.
        _process.OutputDataReceived += (_, _) => { };
        _process.ErrorDataReceived += (_, _) => { };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();

        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            try
            {
                // A refused connection surfaces from .Result as an AggregateException. It is
                // retried every 200 ms while the server is running and 30 seconds have not passed.
                // After that the filter is false, and the exception escapes the constructor.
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

    /// <summary>
    /// Runs a script's GO-separated batches, as the setup's create-database page does.
    /// </summary>
    public static void RunScript(string database, string script)
    {
        using var connection = new SqlConnection($"Data Source=localhost;Initial Catalog={database};Integrated Security=True");
        connection.Open();
        // Splits on lines that hold only GO, matched case-sensitively, and drops blank pieces. For
        // example, "CREATE TABLE A\nGO\nINSERT …\nGO\n" runs as two commands.
        foreach (var batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline).Where(b => b.Trim().Length > 0))
        {
            using var command = new SqlCommand(batch, connection);
            command.ExecuteNonQuery();
        }
    }

    public void Dispose()
    {
        _process.Kill();
        _process.WaitForExit();
        Client.Dispose();
        Directory.Delete(DataFolder, recursive: true);
    }

    private static string FindRepositoryRoot()
    {
        var folder = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the test binaries until a folder holds GalroZo.sln. If none does, Parent
        // becomes null at the file system root and the loop throws.
        while (!File.Exists(Path.Combine(folder.FullName, "GalroZo.sln")))
        {
            folder = folder.Parent!;
        }

        return folder.FullName;
    }
}
