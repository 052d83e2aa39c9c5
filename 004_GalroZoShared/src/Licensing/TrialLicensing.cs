/*
 * Records when the trial first ran and derives a fixed 15-day trial window from that moment.
 * TrialLicenseService.GetStatus calls TrialInstallationStore.GetOrCreate. GetOrCreate makes sure a
 * folder exists under the CommonApplicationData directory and returns the stored JSON date if the
 * file parses. Otherwise it writes the current UTC time as a new start. Because that one file
 * holds the date, later calls return the same start while it stays readable. Read only looks at
 * the file and never creates it.
 */
using System.Text.Json;

namespace GalroZo.Shared.Licensing;

public sealed class TrialInstallationInfo
{
    /// <summary>
    /// The only serialized property; GetOrCreate sets it once from DateTime.UtcNow.
    /// </summary>
    public DateTime InstalledOnUtc { get; set; }
}

public static class TrialInstallationStore
{
    private const string FolderName = "SystemDataCache";
    private const string FileName = "runtime.json";

    public static string GetFolderPath()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), FolderName);
    }

    public static string GetFilePath()
    {
        return Path.Combine(GetFolderPath(), FileName);
    }

    /// <summary>
    /// Returns the stored record only when the file exists and deserializes to a non-null object. A
    /// missing file, a read or parse failure, or JSON content of null all fall through to writing a
    /// new record dated now.
    /// </summary>
    public static TrialInstallationInfo GetOrCreate()
    {
        var folderPath = GetFolderPath();
        var filePath = GetFilePath();

        // CreateDirectory does nothing when the folder already exists, so it can run on every
        // call.
        Directory.CreateDirectory(folderPath);
        TrySetFolderAttributes(folderPath);

        if (File.Exists(filePath))
        {
            var existing = ReadExisting(filePath);
            if (existing != null)
            {
                return existing;
            }
        }

        var info = new TrialInstallationInfo { InstalledOnUtc = DateTime.UtcNow };
        var json = JsonSerializer.Serialize(info, new JsonSerializerOptions { WriteIndented = true });
        File.WriteAllText(filePath, json);
        TrySetFileAttributes(filePath);
        return info;
    }

    public static TrialInstallationInfo? Read()
    {
        var filePath = GetFilePath();
        if (!File.Exists(filePath))
        {
            return null;
        }

        return ReadExisting(filePath);
    }

    /// <summary>
    /// Turns any read or parse exception into null, which GetOrCreate treats the same as a missing
    /// file.
    /// </summary>
    private static TrialInstallationInfo? ReadExisting(string filePath)
    {
        try
        {
            return JsonSerializer.Deserialize<TrialInstallationInfo>(File.ReadAllText(filePath));
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// ORs Hidden and System into the attributes the folder already has, so none are cleared. Any
    /// failure is ignored so storing the date still goes ahead.
    /// </summary>
    private static void TrySetFolderAttributes(string folderPath)
    {
        try
        {
            var attributes = File.GetAttributes(folderPath);
            attributes |= FileAttributes.Hidden | FileAttributes.System;
            File.SetAttributes(folderPath, attributes);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Same as TrySetFolderAttributes, applied to the JSON file after it is written.
    /// </summary>
    private static void TrySetFileAttributes(string filePath)
    {
        try
        {
            var attributes = File.GetAttributes(filePath);
            attributes |= FileAttributes.Hidden | FileAttributes.System;
            File.SetAttributes(filePath, attributes);
        }
        catch
        {
        }
    }
}

public sealed class TrialLicenseStatus
{
    public DateTime InstalledOnUtc { get; init; }
    public DateTime ExpiresOnUtc { get; init; }
    public int TrialDays { get; init; }
    public int DaysRemaining { get; init; }
    public bool IsExpired { get; init; }
}

public static class TrialLicenseService
{
    private const int DefaultTrialDays = 15;

    public static TrialLicenseStatus GetStatus()
    {
        var installedOnUtc = TrialInstallationStore.GetOrCreate().InstalledOnUtc;
        // Example: a start of 10:00 UTC on the 1st gives an expiry of 10:00 UTC on the 16th.
        var expiresOnUtc = installedOnUtc.AddDays(DefaultTrialDays);
        var nowUtc = DateTime.UtcNow;
        // The comparison uses >=, so at exactly ExpiresOnUtc the trial already counts as expired.
        var isExpired = nowUtc >= expiresOnUtc;

        // Partial days round up. With 2.3 days left Ceiling gives 3, and with 0.1 day it gives 1,
        // so DaysRemaining reaches 0 only once IsExpired is true.
        var daysRemaining = isExpired
            ? 0
            : Math.Max(0, (int)Math.Ceiling((expiresOnUtc - nowUtc).TotalDays));

        return new TrialLicenseStatus
        {
            InstalledOnUtc = installedOnUtc,
            ExpiresOnUtc = expiresOnUtc,
            TrialDays = DefaultTrialDays,
            DaysRemaining = daysRemaining,
            IsExpired = isExpired
        };
    }
}
