/*
 * Prepares one environment shared by the admin screen tests. It saves any existing
 * serverconfig.json and overwrites it to point at the local server on port 7001. It writes two
 * sample files, starts the agent build sharing that folder, and waits for the agent to register.
 * Scan sets the agent's policy to just the sample folder, asks for a run and polls the job list.
 * Dispose stops the agent, then the server, and then restores or removes the config file.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Text.Json;
using GalroZo.Tests;

namespace GalroZo.Admin.Tests;

/// <summary>
/// The server started from out/Server on a stand-in database, the agent stand-in reporting a
/// folder of sample files, and serverconfig.json pointing the admin at 127.0.0.1. The file that
/// was there before is put back afterwards.
/// </summary>
public sealed class AdminFixture : IDisposable
{
    public static readonly string ServerConfig = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GalroZo", "serverconfig.json");

    /// <summary>
    /// Field initializers run before the constructor body, so this copy is taken before the file is
    /// overwritten. Null means no file existed, and Dispose then deletes the test's file.
    /// </summary>
    private readonly byte[]? _savedConfig = File.Exists(ServerConfig) ? File.ReadAllBytes(ServerConfig) : null;
    private readonly Process _agent;

    /// <summary>
    /// This initializer also runs before the constructor body, so the server and its data folder
    /// exist before Samples is created inside that folder and removed with it.
    /// </summary>
    public ServerProcess Server { get; } = new();
    public HttpClient Client => Server.Client;
    public string Samples { get; }
    public Guid AgentId { get; }

    public AdminFixture()
    {
        // Forces Ui's static timer, which closes message boxes, to be created now on the fixture's
        // thread, before any screen opens.
        Ui.Touch();
        Directory.CreateDirectory(Path.GetDirectoryName(ServerConfig)!);
        File.WriteAllText(ServerConfig, "{\"ServerName\":\"test\",\"ServerAddress\":\"127.0.0.1\",\"ServerPort\":7001}");

        Samples = Directory.CreateDirectory(Path.Combine(Server.DataFolder, "samples")).FullName;
        File.WriteAllText(Path.Combine(Samples, "people.txt"), "Contact: alice@example.com\nPAN: ABCDE1234F\n");
        // scan.pdf holds only a header line. The scan details test expects it among the
        // unprocessed files, while people.txt carries the e-mail address that the findings tests
        // look for.
        File.WriteAllText(Path.Combine(Samples, "scan.pdf"), "%PDF-1.4");

        // XDG_DATA_HOME places the agent's per-user data under the temporary folder, so it is
        // deleted with that folder.
        var start = new ProcessStartInfo("dotnet", $"GalroZo.Agent.dll --share \"{Samples}\"")
        {
            WorkingDirectory = Path.Combine(ServerProcess.RepositoryRoot, "out", "Agent"),
            UseShellExecute = false,
            RedirectStandardOutput = true,
            Environment = { ["XDG_DATA_HOME"] = Server.DataFolder }
        };
        _agent = Process.Start(start)!;
        _agent.OutputDataReceived += (_, _) => { };
        _agent.BeginOutputReadLine();

        var deadline = DateTime.UtcNow.AddSeconds(30);
        JsonElement agents;
        // Sleeps first, then polls for up to 30 seconds. If no agent has registered by then,
        // agents[0] throws and the fixture fails.
        do
        {
            Thread.Sleep(200);
            agents = Client.Get("/api/agent").Result;
        }
        while (agents.GetArrayLength() == 0 && DateTime.UtcNow < deadline);

        // The server starts empty, so the first agent listed is the one started above.
        AgentId = agents[0].GetProperty("agentId").GetGuid();
    }

    /// <summary>
    /// Runs a scan of the sample files through the agent, and waits until the job is complete.
    /// </summary>
    public JsonElement Scan()
    {
        Client.Post($"/api/agent-scan-policy/{AgentId}", new
        {
            policyVersion = "1.0",
            policyJson = JsonSerializer.Serialize(new { ScanAllFixedDrives = false, AdditionalFolders = new[] { Samples } })
        }).Wait();
        // Counting the jobs first lets the loop tell the new job from jobs that earlier tests
        // sharing this fixture left behind.
        var before = Client.Get("/api/scan-jobs?pageNumber=1&pageSize=500").Result.GetProperty("items").GetArrayLength();
        Client.Post($"/api/agent-command/run-scan/{AgentId}").Wait();
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            var jobs = Client.Get("/api/scan-jobs?pageNumber=1&pageSize=500").Result.GetProperty("items").EnumerateArray().ToList();
            var job = jobs.OrderByDescending(j => j.GetProperty("createdOnUtc").GetDateTime()).FirstOrDefault();
            // Returns the newest job once the count has grown and that job is Completed. After 30
            // seconds it returns the newest job whatever its state, or the default element if
            // there are none, and the caller's checks then fail.
            if (jobs.Count > before && job.GetProperty("status").GetString() == "Completed" || DateTime.UtcNow > deadline)
            {
                return job;
            }

            Thread.Sleep(300);
        }
    }

    public void Dispose()
    {
        // The agent is stopped before the server it reports to.
        _agent.Kill();
        _agent.WaitForExit();
        Server.Dispose();
        if (_savedConfig == null)
        {
            File.Delete(ServerConfig);
        }
        else
        {
            File.WriteAllBytes(ServerConfig, _savedConfig);
        }
    }
}
