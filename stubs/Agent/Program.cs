// A stand-in for the GalroZo agent, which runs on each scanned machine and is not part of this
// project. It does the agent's work against the server's agent-facing endpoints: it registers and
// sends heartbeats, takes browse and scan commands, scans files for the server's detector rules,
// and reports the folders it is given as shared folders.
//
// Usage: GalroZo.Agent [--server URL] [--share FOLDER]...
using System.Diagnostics;
using System.IO.Compression;
using System.Net;
using System.Net.Http.Json;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using GalroZo.Shared.Models;

var serverUrl = "http://localhost:7001";
var shares = new List<string>();
for (var i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--server")
    {
        serverUrl = args[i + 1].TrimEnd('/');
    }
    else if (args[i] == "--share")
    {
        shares.Add(Path.GetFullPath(args[i + 1]));
    }
}

var agent = new Agent(new HttpClient { BaseAddress = new Uri(serverUrl) }, shares);
await agent.RunAsync();

internal sealed class Agent
{
    private static readonly JsonSerializerOptions CaseInsensitive = new() { PropertyNameCaseInsensitive = true };

    private readonly HttpClient _http;
    private readonly List<string> _shares;
    private readonly Guid _agentId = LoadAgentId();
    private readonly string _machineName = Environment.MachineName;
    private readonly string _agentName;

    public Agent(HttpClient http, List<string> shares)
    {
        _http = http;
        _shares = shares;
        _agentName = _machineName + " Agent";
    }

    /// <summary>
    /// The agent keeps its id in the user's local application data, so it stays the same agent
    /// between runs.
    /// </summary>
    private static Guid LoadAgentId()
    {
        var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GalroZo.Agent", "agent-id");
        if (File.Exists(file) && Guid.TryParse(File.ReadAllText(file), out var id))
        {
            return id;
        }

        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        id = Guid.NewGuid();
        File.WriteAllText(file, id.ToString());
        return id;
    }

    public async Task RunAsync()
    {
        var registration = await _http.PostAsJsonAsync("/api/agent/register", new
        {
            agentId = _agentId,
            agentName = _agentName,
            machineName = _machineName,
            machineFingerprint = Fingerprint(),
            ipAddress = IpAddress(),
            windowsUser = Environment.UserName,
            operatingSystem = RuntimeInformation.OSDescription,
            agentVersion = "1.0"
        });
        Console.WriteLine($"Agent {_agentId} registration: {(int)registration.StatusCode} {await registration.Content.ReadAsStringAsync()}");
        if (!registration.IsSuccessStatusCode)
        {
            return;
        }

        var lastHeartbeat = DateTime.MinValue;
        var lastSharedAccessCheck = DateTime.MinValue;
        var discoveryEnabled = false;
        var trialOver = false;
        while (true)
        {
            if (DateTime.UtcNow - lastHeartbeat > TimeSpan.FromSeconds(30))
            {
                await Try(() => _http.PostAsync($"/api/agent/{_agentId}/heartbeat", null));
                lastHeartbeat = DateTime.UtcNow;
            }

            if (DateTime.UtcNow - lastSharedAccessCheck > TimeSpan.FromSeconds(5))
            {
                // Reports once each time discovery is turned on for this agent.
                var enabled = await Try(async () =>
                    (await _http.GetFromJsonAsync<JsonElement>($"/api/shared-access-configuration/{_agentId}")).GetProperty("isEnabled").GetBoolean());
                if (enabled && !discoveryEnabled)
                {
                    await Try(ReportSharedAccessAsync);
                }

                discoveryEnabled = enabled;
                lastSharedAccessCheck = DateTime.UtcNow;
            }

            var poll = await Try(() => _http.GetAsync($"/api/agent-command/{_agentId}"));
            if (poll?.StatusCode == HttpStatusCode.Forbidden && !trialOver)
            {
                Console.WriteLine("The server's trial has expired; no commands are taken.");
            }

            trialOver = poll?.StatusCode == HttpStatusCode.Forbidden;
            if (poll?.StatusCode == HttpStatusCode.OK)
            {
                var command = (await poll.Content.ReadFromJsonAsync<AgentCommandResponse>())!;
                await RunCommandAsync(command);
            }
            else
            {
                await Task.Delay(1500);
            }
        }
    }

    private static async Task<T?> Try<T>(Func<Task<T>> call)
    {
        try
        {
            return await call();
        }
        catch (Exception exception) when (exception is HttpRequestException or JsonException or TaskCanceledException)
        {
            Console.WriteLine(exception.Message);
            return default;
        }
    }

    private static async Task Try(Func<Task> call) => await Try(async () => { await call(); return true; });

    private async Task RunCommandAsync(AgentCommandResponse command)
    {
        Console.WriteLine($"Command {command.CommandId}: {command.CommandType}");
        await SetStatusAsync(command.CommandId, "Running");
        var status = "Completed";
        try
        {
            if (command.CommandType == "BrowseFileSystem")
            {
                var request = JsonSerializer.Deserialize<AgentFileSystemBrowseRequest>(command.RequestJson ?? "{}", CaseInsensitive)!;
                var result = Browse(request.Path);
                await _http.PutAsJsonAsync($"/api/agent-command/{command.CommandId}/result", new { resultJson = JsonSerializer.Serialize(result) });
            }
            else if (command.CommandType == "ScanNow")
            {
                status = await ScanAsync();
            }
            else
            {
                status = "Failed";
            }
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
            status = "Failed";
        }

        await SetStatusAsync(command.CommandId, status);
    }

    private Task SetStatusAsync(Guid commandId, string status) =>
        _http.PutAsJsonAsync($"/api/agent-command/{commandId}/status", new { status });

    /// <summary>
    /// With no path, the machine's drives; with a path, that folder's folders and then its files.
    /// </summary>
    private static AgentFileSystemBrowseResponse Browse(string? path)
    {
        var response = new AgentFileSystemBrowseResponse { CurrentPath = path };
        if (string.IsNullOrWhiteSpace(path))
        {
            response.Items.AddRange(Drives(DriveType.Fixed, DriveType.Removable).Select(drive => new AgentFileSystemItem
            {
                Name = drive, FullPath = drive, IsDrive = true, IsFolder = true
            }));
            return response;
        }

        var folder = new DirectoryInfo(path);
        response.Items.AddRange(folder.EnumerateDirectories().OrderBy(d => d.Name).Select(d => new AgentFileSystemItem
        {
            Name = d.Name, FullPath = d.FullName, IsFolder = true
        }));
        response.Items.AddRange(folder.EnumerateFiles().OrderBy(f => f.Name).Select(f => new AgentFileSystemItem
        {
            Name = f.Name, FullPath = f.FullName
        }));
        return response;
    }

    private static IEnumerable<string> Drives(params DriveType[] types) =>
        DriveInfo.GetDrives().Where(d => types.Contains(d.DriveType) && d.IsReady).Select(d => d.RootDirectory.FullName);

    /// <summary>
    /// Runs one scan as the agent's policy says, and reports the job, each file, each finding,
    /// the progress and the final counts. Returns the command's final status.
    /// </summary>
    private async Task<string> ScanAsync()
    {
        var policyResponse = await _http.GetAsync($"/api/agent-scan-policy/{_agentId}");
        var policy = policyResponse.StatusCode == HttpStatusCode.NotFound
            ? new ScanPolicySettings()
            : JsonSerializer.Deserialize<ScanPolicySettings>(
                (await policyResponse.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("policyJson").GetString()!, CaseInsensitive)!;
        var package = (await _http.GetFromJsonAsync<DetectorPackageResponse>($"/api/agent/detector-package?agentId={_agentId}"))!;
        var rules = package.Rules.Where(rule => rule.IsActive).ToList();
        foreach (var rule in rules)
        {
            rule.CompiledRegex = new Regex(rule.RegexPattern, RegexOptions.Multiline, TimeSpan.FromSeconds(2));
        }

        var roots = new List<string>();
        if (policy.ScanAllFixedDrives)
        {
            roots.AddRange(Drives(DriveType.Fixed));
        }

        roots.AddRange(policy.AdditionalFolders);
        if (policy.IncludeRemovableDrives)
        {
            roots.AddRange(Drives(DriveType.Removable));
        }

        if (policy.IncludeNetworkDrives)
        {
            roots.AddRange(Drives(DriveType.Network));
        }

        var job = await (await _http.PostAsJsonAsync("/api/scan-jobs", new CreateScanJobRequest
        {
            AgentId = _agentId, AgentName = _agentName, MachineName = _machineName, ScanPath = string.Join("; ", roots)
        })).Content.ReadFromJsonAsync<JsonElement>();
        var scanJobId = job.GetProperty("scanJobId").GetGuid();

        var files = roots.Distinct().SelectMany(root => Walk(root, policy)).Distinct().ToList();
        var counts = new CompleteScanJobRequest { TotalFilesFound = files.Count };
        foreach (var file in files)
        {
            await ScanFileAsync(scanJobId, file, rules, counts);
            if (counts.FilesProcessed % 10 == 0)
            {
                await _http.PostAsJsonAsync($"/api/scan-jobs/{scanJobId}/progress", counts);
            }
        }

        await _http.PostAsJsonAsync($"/api/scan-jobs/{scanJobId}/progress", counts);
        await _http.PostAsJsonAsync($"/api/scan-jobs/{scanJobId}/complete", counts);
        Console.WriteLine($"Scan {scanJobId}: {counts.FilesProcessed} files, {counts.FindingsCount} findings, {counts.ErrorCount} failed");
        return "Completed";
    }

    /// <summary>
    /// The files under root that the policy asks to scan, leaving out excluded folders and
    /// extensions, files over the size limit, hidden, system and temporary files as set, and file
    /// types that are turned off or that the agent does not scan.
    /// </summary>
    private static IEnumerable<string> Walk(string root, ScanPolicySettings policy)
    {
        var excludedFolders = policy.ExcludedFolders.Select(f => Path.GetFullPath(f).TrimEnd(Path.DirectorySeparatorChar)).ToList();
        var options = new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true, AttributesToSkip = 0 };
        if (!Directory.Exists(root))
        {
            yield break;
        }

        foreach (var path in Directory.EnumerateFiles(root, "*", options))
        {
            var file = new FileInfo(path);
            var extension = file.Extension.ToLowerInvariant();
            var skipped =
                excludedFolders.Any(folder => path.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                || policy.ExcludedExtensions.Any(e => e.Equals(extension, StringComparison.OrdinalIgnoreCase))
                || file.Length > policy.MaximumFileSizeMb * 1024L * 1024L
                || !policy.ScanHiddenFiles && (file.Attributes & FileAttributes.Hidden) != 0
                || !policy.ScanSystemFiles && (file.Attributes & FileAttributes.System) != 0
                || policy.SkipTemporaryFiles && ((file.Attributes & FileAttributes.Temporary) != 0 || file.Name.StartsWith("~$") || extension == ".tmp")
                || !IsScanned(extension, policy);
            if (!skipped)
            {
                yield return path;
            }
        }
    }

    private static bool IsScanned(string extension, ScanPolicySettings policy) => extension switch
    {
        ".txt" => policy.ScanTextFiles,
        ".csv" => policy.ScanCsvFiles,
        ".docx" or ".doc" => policy.ScanWordFiles,
        ".xlsx" or ".xls" => policy.ScanExcelFiles,
        ".pdf" => policy.ScanPdfFiles,
        ".png" or ".jpg" or ".jpeg" or ".tif" or ".tiff" or ".bmp" => policy.EnableOcr,
        _ => false
    };

    private async Task ScanFileAsync(Guid scanJobId, string path, List<DetectionRule> rules, CompleteScanJobRequest counts)
    {
        string text;
        string? error = null;
        try
        {
            text = ReadText(path);
        }
        catch (Exception exception)
        {
            text = "";
            error = exception.Message;
        }

        var matches = error != null
            ? new List<(DetectionRule Rule, Match Match)>()
            : rules.SelectMany(rule => rule.CompiledRegex!.Matches(text).Select(match => (rule, match))).ToList();
        var file = await (await _http.PostAsJsonAsync("/api/scanned-files", new CreateScannedFileRequest
        {
            ScanJobId = scanJobId,
            FilePath = path,
            ProcessingStatus = error == null ? "Completed" : "Failed",
            ExtractedTextLength = text.Length,
            FindingsCount = matches.Count,
            ErrorMessage = error
        })).Content.ReadFromJsonAsync<JsonElement>();
        var scannedFileId = file.GetProperty("scannedFileId").GetInt64();

        foreach (var (rule, match) in matches)
        {
            await _http.PostAsJsonAsync("/api/pii-findings", new CreatePiiFindingRequest
            {
                ScanJobId = scanJobId,
                ScannedFileId = scannedFileId,
                DetectorCatalogId = rule.DetectorCatalogId,
                PiiCategory = rule.PiiCategory,
                DisplayName = rule.DetectorName,
                MaskedValue = Mask(match.Value, rule.MaskingType),
                Location = "Line " + (text.Take(match.Index).Count(c => c == '\n') + 1),
                RiskLevel = rule.EffectiveRiskLevel,
                StartIndex = match.Index,
                MatchLength = match.Length
            });
        }

        counts.FilesProcessed++;
        counts.FilesWithPii += matches.Count > 0 ? 1 : 0;
        counts.FindingsCount += matches.Count;
        counts.ErrorCount += error == null ? 0 : 1;
    }

    /// <summary>
    /// Plain text for .txt and .csv, the text of the XML parts of .docx and .xlsx files; PDF,
    /// images and the older binary Office formats can't be read by this agent.
    /// </summary>
    private static string ReadText(string path)
    {
        switch (Path.GetExtension(path).ToLowerInvariant())
        {
            case ".txt":
            case ".csv":
                return File.ReadAllText(path);
            case ".docx":
                using (var zip = ZipFile.OpenRead(path))
                {
                    var document = XDocument.Load(zip.GetEntry("word/document.xml")!.Open());
                    return string.Join("\n", document.Descendants().Where(e => e.Name.LocalName == "p")
                        .Select(p => string.Concat(p.Descendants().Where(e => e.Name.LocalName == "t").Select(t => t.Value))));
                }
            case ".xlsx":
                using (var zip = ZipFile.OpenRead(path))
                {
                    var parts = zip.Entries.Where(e => e.FullName == "xl/sharedStrings.xml" || e.FullName.StartsWith("xl/worksheets/"));
                    return string.Join("\n", parts.SelectMany(part => XDocument.Load(part.Open()).Descendants()
                        .Where(e => e.Name.LocalName is "t" or "v").Select(e => e.Value)));
                }
            case ".pdf":
                throw new NotSupportedException("PDF text extraction is not available in this agent.");
            case ".doc":
            case ".xls":
                throw new NotSupportedException("The older binary Office format is not read by this agent.");
            default:
                throw new NotSupportedException("Images need OCR, which is not available in this agent.");
        }
    }

    /// <summary>
    /// Full hides every character, Partial keeps the last four, and None keeps the value.
    /// </summary>
    private static string Mask(string value, string maskingType) => maskingType switch
    {
        "None" => value,
        "Partial" when value.Length > 4 => new string('*', value.Length - 4) + value.Substring(value.Length - 4),
        _ => new string('*', value.Length)
    };

    /// <summary>
    /// Reports each given folder as a share. Its owner, group and others get the access that the
    /// folder's permission bits give them.
    /// </summary>
    private async Task ReportSharedAccessAsync()
    {
        var report = new SharedAccessReportRequest { AgentId = _agentId, MachineName = _machineName, ScannedAtUtc = DateTime.UtcNow };
        foreach (var folder in _shares.Where(Directory.Exists))
        {
            var mode = File.GetUnixFileMode(folder);
            var owner = Stat(folder, "%U %u %G %g").Split(' ');
            var name = Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar));
            report.Shares.Add(new SharedAccessShareResult
            {
                ShareName = name,
                LocalPath = folder,
                UncPath = $@"\\{_machineName}\{name}",
                EffectivePermissions =
                {
                    Permission(owner[0], "S-1-22-1-" + owner[1], "User", (int)mode >> 6),
                    Permission(owner[2], "S-1-22-2-" + owner[3], "Group", (int)mode >> 3),
                    Permission("Everyone", "S-1-1-0", "WellKnownGroup", (int)mode)
                }
            });
        }

        var response = await _http.PostAsJsonAsync("/api/shared-access/report", report);
        Console.WriteLine($"Shared access report: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
    }

    private static EffectivePermissionResult Permission(string principal, string sid, string type, int bits)
    {
        var read = (bits & 4) != 0;
        var write = (bits & 2) != 0;
        var execute = (bits & 1) != 0;
        var rwx = (read ? "r" : "-") + (write ? "w" : "-") + (execute ? "x" : "-");
        return new EffectivePermissionResult
        {
            PrincipalName = principal,
            PrincipalSid = sid,
            PrincipalType = type,
            SharePermission = "Full Control",
            NtfsPermission = rwx,
            EffectiveAccess = rwx switch
            {
                "rwx" => "Full Control",
                "rw-" => "Modify",
                "r-x" => "Read & Execute",
                "r--" => "Read",
                "---" => "No Access",
                _ => "Write"
            },
            HasNtfsDeny = rwx == "---"
        };
    }

    private static string Stat(string path, string format)
    {
        using var stat = Process.Start(new ProcessStartInfo("stat") { ArgumentList = { "-c", format, path }, RedirectStandardOutput = true })!;
        var output = stat.StandardOutput.ReadToEnd().Trim();
        stat.WaitForExit();
        return output;
    }

    /// <summary>
    /// A hash of the machine's id (or its name where the OS keeps none), so the server can tell
    /// machines apart.
    /// </summary>
    private string Fingerprint()
    {
        var machineId = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : _machineName;
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(machineId)));
    }

    private static string? IpAddress() =>
        NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .SelectMany(n => n.GetIPProperties().UnicastAddresses)
            .Select(a => a.Address)
            .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString();
}
