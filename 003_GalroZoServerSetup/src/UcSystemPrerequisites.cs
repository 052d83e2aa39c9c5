/*
 * Checks whether an ASP.NET Core 8 runtime is present by scanning the shared-framework folders
 * under both Program Files roots, shows the result, and offers to download and start the Microsoft
 * installer when none is found. A check runs when the control loads and on each click of the check
 * button. The install path downloads to the temp folder, launches the installer elevated and asks
 * the user to check again afterwards. The two public properties hold the result of the last check
 * for the host to read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GalroZo.Server.Setup;

public partial class UcSystemPrerequisites : UserControl
{
    /// <summary>
    /// True only when the last check found an 8.x runtime folder. It is reset to false at the start
    /// of every check and on any check failure, and it decides whether the install button is
    /// re-enabled after an install attempt.
    /// </summary>
    public bool AspNetCoreRuntimeAvailable { get; private set; }

    /// <summary>
    /// Highest 8.x version found by the last check, or empty when none was found.
    /// </summary>
    public string InstalledAspNetCoreVersion { get; private set; } = "";

    public UcSystemPrerequisites()
    {
        InitializeComponent();

        btnCheckPrerequisites.Click += btnCheckPrerequisites_Click;
        btnInstallAspNetCore.Click += btnInstallAspNetCore_Click;
    }

    /// <summary>
    /// Runs a check as soon as the control loads, so the page opens with a current status.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        CheckPrerequisites();
    }

    private void btnCheckPrerequisites_Click(object sender, EventArgs e)
    {
        CheckPrerequisites();
    }

    /// <summary>
    /// This is async void because it is an event handler; the awaited method catches its own
    /// exceptions.
    /// </summary>
    private async void btnInstallAspNetCore_Click(object sender, EventArgs e)
    {
        await DownloadAndLaunchAspNetCoreRuntimeAsync();
    }

    private void CheckPrerequisites()
    {
        try
        {
            // Cleared first so a failing check never leaves an earlier positive result in place.
            AspNetCoreRuntimeAvailable = false;
            InstalledAspNetCoreVersion = "";

            // Removes progress and messages left over from an earlier install attempt.
            HideInstallStatus();

            lblAspNetCoreStatus.Text = "Checking Microsoft ASP.NET Core Runtime 8...";
            lblAspNetCoreStatus.ForeColor = Color.Black;

            string? version = GetInstalledAspNetCore8Version();

            // A null result (no 8.x folder) and an empty result both count as not installed.
            if (string.IsNullOrWhiteSpace(version))
            {
                lblAspNetCoreStatus.Text =
                    "Microsoft ASP.NET Core Runtime 8 is not installed.";

                lblAspNetCoreStatus.ForeColor = Color.Red;

                btnInstallAspNetCore.Visible = true;
                btnInstallAspNetCore.Enabled = true;

                return;
            }

            AspNetCoreRuntimeAvailable = true;
            InstalledAspNetCoreVersion = version;

            lblAspNetCoreStatus.Text =
                "Microsoft ASP.NET Core Runtime 8 is installed.\r\n\r\n" +
                $"Version: {InstalledAspNetCoreVersion}";

            lblAspNetCoreStatus.ForeColor = Color.Green;

            btnInstallAspNetCore.Visible = false;
            btnInstallAspNetCore.Enabled = false;
        }
        catch (Exception ex)
        {
            // Any unexpected failure is treated like a missing runtime, so the install button is
            // offered.
            AspNetCoreRuntimeAvailable = false;
            InstalledAspNetCoreVersion = "";

            lblAspNetCoreStatus.Text =
                "Unable to check Microsoft ASP.NET Core Runtime.\r\n\r\n" +
                ex.Message;

            lblAspNetCoreStatus.ForeColor = Color.Red;

            btnInstallAspNetCore.Visible = true;
            btnInstallAspNetCore.Enabled = true;
        }
    }

    /// <summary>
    /// Both roots add to one list, which is then filtered to major version 8 and reduced to its
    /// highest entry. For example, folders 6.0.25, 8.0.9 and 8.0.10 give "8.0.10", because Version
    /// compares each part as a number.
    /// </summary>
    private string? GetInstalledAspNetCore8Version()
    {
        List<Version> versions = new();

        string programFiles = Environment.GetFolderPath(
            Environment.SpecialFolder.ProgramFiles);

        CheckAspNetCoreRuntimeFolder(
            Path.Combine(
                programFiles,
                "dotnet",
                "shared",
                "Microsoft.AspNetCore.App"),
            versions);

        string programFilesX86 = Environment.GetFolderPath(
            Environment.SpecialFolder.ProgramFilesX86);

        // GetFolderPath returns an empty string when the folder does not exist, so the second root
        // is skipped in that case.
        if (!string.IsNullOrWhiteSpace(programFilesX86))
        {
            CheckAspNetCoreRuntimeFolder(
                Path.Combine(
                    programFilesX86,
                    "dotnet",
                    "shared",
                    "Microsoft.AspNetCore.App"),
                versions);
        }

        return versions
            .Where(version => version.Major == 8)
            .OrderByDescending(version => version)
            .FirstOrDefault()
            ?.ToString();
    }

    /// <summary>
    /// Adds to the caller's list. A missing folder adds nothing, and any exception while reading is
    /// swallowed, so this root contributes nothing and the other root is still scanned.
    /// </summary>
    private void CheckAspNetCoreRuntimeFolder(
        string runtimeFolder,
        List<Version> versions)
    {
        try
        {
            if (!Directory.Exists(runtimeFolder))
            {
                return;
            }

            string[] folders = Directory.GetDirectories(runtimeFolder);

            foreach (string folder in folders)
            {
                string folderName = Path.GetFileName(folder);

                // TryParse needs at least major.minor with numeric parts, so a name such as
                // "8.0.0-rc.1" is skipped.
                if (Version.TryParse(folderName, out Version? version))
                {
                    versions.Add(version);
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Reads the whole installer into memory and writes it under a fixed name in the temp folder,
    /// which replaces any earlier copy. It then checks that the file is not empty and starts it
    /// with the runas verb. It does not wait for setup to finish or re-run the check.
    /// </summary>
    private async Task DownloadAndLaunchAspNetCoreRuntimeAsync()
    {
        string installerPath = Path.Combine(
            Path.GetTempPath(),
            "aspnetcore-runtime-8.0.29-win-x64.exe");

        try
        {
            // Both buttons are disabled so that a second download or a check cannot start while
            // this one runs.
            btnInstallAspNetCore.Enabled = false;
            btnCheckPrerequisites.Enabled = false;

            progressAspNetCore.Visible = true;
            lblInstallStatus.Visible = true;

            lblInstallStatus.ForeColor = Color.FromArgb(71, 85, 105);
            lblInstallStatus.Text =
                "Downloading Microsoft ASP.NET Core Runtime 8...";

            string downloadUrl =
                "https://builds.dotnet.microsoft.com/dotnet/aspnetcore/Runtime/8.0.29/" +
                "aspnetcore-runtime-8.0.29-win-x64.exe";

            using HttpClient client = new();

            // This raises HttpClient's 100-second default so that a slow download of the large
            // installer is not cut off.
            client.Timeout = TimeSpan.FromMinutes(10);

            var installerBytes = await client.GetByteArrayAsync(downloadUrl);

            File.WriteAllBytes(
                installerPath,
                installerBytes);

            if (!File.Exists(installerPath))
            {
                throw new FileNotFoundException(
                    "ASP.NET Core Runtime installer was not downloaded.",
                    installerPath);
            }

            FileInfo installerInfo = new(installerPath);

            if (installerInfo.Length <= 0)
            {
                throw new InvalidOperationException(
                    "The downloaded ASP.NET Core Runtime installer is empty.");
            }

            lblInstallStatus.Text =
                "Download complete. Starting Microsoft ASP.NET Core Runtime setup...";

            ProcessStartInfo startInfo = new()
            {
                FileName = installerPath,
                UseShellExecute = true,
                Verb = "runas",
            };

            // This call returns once the installer has launched. The runtime status stays as it
            // was until the user clicks Check Prerequisites.
            Process.Start(startInfo);

            lblInstallStatus.Text =
                "Microsoft ASP.NET Core Runtime setup has started.\r\n\r\n" +
                "Complete the Microsoft setup, then return here and click Check Prerequisites.";
        }
        catch (System.ComponentModel.Win32Exception wex) when (wex.NativeErrorCode == 1223)
        {
            // Reached only for Win32 error 1223, which this code reports as a cancelled
            // installation; other Win32 errors go to the general handler.
            lblInstallStatus.Visible = true;
            lblInstallStatus.Text =
                "ASP.NET Core Runtime installation was cancelled.";

            lblInstallStatus.ForeColor = Color.Red;
        }
        catch (HttpRequestException ex)
        {
            // An HttpClient timeout surfaces as TaskCanceledException, not here, and so reaches
            // the general handler below.
            lblInstallStatus.Visible = true;
            lblInstallStatus.Text =
                "Unable to download Microsoft ASP.NET Core Runtime.\r\n\r\n" +
                "Check the internet connection and try again.\r\n\r\n" +
                ex.Message;

            lblInstallStatus.ForeColor = Color.Red;
        }
        catch (Exception ex)
        {
            lblInstallStatus.Visible = true;
            lblInstallStatus.Text =
                "Unable to download or start Microsoft ASP.NET Core Runtime.\r\n\r\n" +
                ex.Message;

            lblInstallStatus.ForeColor = Color.Red;
        }
        finally
        {
            // Runs on every outcome. The install button is re-enabled only when no 8.x runtime was
            // found by the last check.
            progressAspNetCore.Visible = false;
            btnCheckPrerequisites.Enabled = true;

            if (!AspNetCoreRuntimeAvailable)
            {
                btnInstallAspNetCore.Enabled = true;
            }
        }
    }

    private void HideInstallStatus()
    {
        progressAspNetCore.Visible = false;

        lblInstallStatus.Visible = false;
        lblInstallStatus.Text = "";
    }
}
