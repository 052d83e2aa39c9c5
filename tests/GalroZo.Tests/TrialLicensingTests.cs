/*
 * Tests that call TrialInstallationStore and TrialLicenseService directly on the install record
 * file. Each test builds or corrupts that file, either with InstallRecord.Write or by writing raw
 * text, and then checks the creation, recovery and expiry rules. xUnit builds a new instance of
 * the test class for each test, so every test takes its own snapshot and Dispose puts it back.
 */
using System.Text.Json;
using GalroZo.Shared.Licensing;

namespace GalroZo.Tests;

/// <summary>
/// The trial rules run against the machine's real install record; each test puts back what was
/// there before it.
/// </summary>
public sealed class TrialLicensingTests : IDisposable
{
    /// <summary>
    /// The snapshot is taken in this initializer, so it captures the file before the test body
    /// changes it.
    /// </summary>
    private readonly InstallRecord _record = new();

    public void Dispose() => _record.Dispose();

    [Fact]
    public void GetOrCreate_creates_a_record_when_absent_and_keeps_it_when_present()
    {
        // Removing the record sets up the case where no record is present.
        InstallRecord.Delete();

        var created = TrialInstallationStore.GetOrCreate();
        var again = TrialInstallationStore.GetOrCreate();

        Assert.True(File.Exists(TrialInstallationStore.GetFilePath()));
        Assert.InRange(DateTime.UtcNow - created.InstalledOnUtc, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        // The second call must return the stored record, not a fresh one, so the timestamp stays
        // the same.
        Assert.Equal(created.InstalledOnUtc, again.InstalledOnUtc);
    }

    [Fact]
    public void GetOrCreate_starts_a_new_record_over_an_unreadable_file()
    {
        Directory.CreateDirectory(TrialInstallationStore.GetFolderPath());
        File.WriteAllText(TrialInstallationStore.GetFilePath(), "not json");

        var info = TrialInstallationStore.GetOrCreate();

        Assert.InRange(DateTime.UtcNow - info.InstalledOnUtc, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        // Read returns the new timestamp, so GetOrCreate has replaced the unreadable content on
        // disk.
        Assert.Equal(info.InstalledOnUtc, TrialInstallationStore.Read()!.InstalledOnUtc);
    }

    [Fact]
    public void GetStatus_expires_at_the_exact_instant()
    {
        // Installed one minute short of 15 days ago. One minute remains, which counts as 1 whole
        // day and not expired.
        InstallRecord.Write(DateTime.UtcNow.AddDays(-15).AddMinutes(1));
        var justBefore = TrialLicenseService.GetStatus();

        // Installed exactly 15 days ago, and GetStatus reads the clock later still, so the trial
        // is expired with 0 days left.
        InstallRecord.Write(DateTime.UtcNow.AddDays(-15));
        var atExpiry = TrialLicenseService.GetStatus();

        Assert.False(justBefore.IsExpired);
        Assert.Equal(1, justBefore.DaysRemaining);
        Assert.True(atExpiry.IsExpired);
        Assert.Equal(0, atExpiry.DaysRemaining);
        Assert.Equal(atExpiry.InstalledOnUtc.AddDays(15), atExpiry.ExpiresOnUtc);
    }

    [Fact]
    public void GetStatus_rounds_days_remaining_up()
    {
        // 2.5 days have elapsed of 15, which leaves 12.5. Rounding up gives 13.
        InstallRecord.Write(DateTime.UtcNow.AddDays(-2.5));

        var status = TrialLicenseService.GetStatus();

        Assert.Equal(13, status.DaysRemaining);
        Assert.Equal(15, status.TrialDays);
    }
}

/// <summary>
/// Saves the real install record and puts it back, or removes it if there was none.
/// </summary>
public sealed class InstallRecord : IDisposable
{
    /// <summary>
    /// Holds the raw bytes so they can be restored unchanged. The value is null when no record
    /// existed.
    /// </summary>
    private readonly byte[]? _saved = File.Exists(TrialInstallationStore.GetFilePath())
        ? File.ReadAllBytes(TrialInstallationStore.GetFilePath())
        : null;

    public static void Delete() => File.Delete(TrialInstallationStore.GetFilePath());

    public static void Write(DateTime installedOnUtc)
    {
        // The folder is created first so that the write works when it does not exist yet.
        Directory.CreateDirectory(TrialInstallationStore.GetFolderPath());
        File.WriteAllText(TrialInstallationStore.GetFilePath(),
            JsonSerializer.Serialize(new TrialInstallationInfo { InstalledOnUtc = installedOnUtc }));
    }

    public void Dispose()
    {
        if (_saved == null)
        {
            Delete();
        }
        else
        {
            File.WriteAllBytes(TrialInstallationStore.GetFilePath(), _saved);
        }
    }
}
