/*
 * Installs the Poppins font family when it is missing. EnsurePoppinsInstalledAsync runs the whole
 * sequence: check the installed families, download four TrueType files to a temp folder, copy them
 * into the Windows Fonts folder, register each one, pause, then check again. The download and
 * install steps share only RequiredFontFiles and the folder path that the download returns.
 * Writing under HKLM and the system Fonts folder needs administrator rights.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace GalroZo.Server.Setup;

public static class FontInstallationService
{
    private const string RequiredFontName = "Poppins";

    /// <summary>
    /// Download and install both walk this list. Each entry also needs a case in
    /// GetRegistryFontName, or installation throws after that file has already been copied.
    /// </summary>
    private static readonly string[] RequiredFontFiles =
    {
        "Poppins-Regular.ttf",
        "Poppins-Medium.ttf",
        "Poppins-SemiBold.ttf",
        "Poppins-Bold.ttf"
    };

    private const string GoogleFontsBaseUrl =
        "https://raw.githubusercontent.com/google/fonts/main/ofl/poppins/";

    /// <summary>
    /// These are HWND_BROADCAST and WM_FONTCHANGE. Sending to this handle delivers the message to
    /// every top-level window.
    /// </summary>
    private const int HwndBroadcast = 0xffff;
    private const int WmFontChange = 0x001D;

    [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
    private static extern int AddFontResource(string lpFileName);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr SendMessage(
        IntPtr hWnd,
        uint msg,
        IntPtr wParam,
        IntPtr lParam);

    public static bool IsPoppinsInstalled()
    {
        // The check matches family names case-insensitively and does not look at individual
        // weights.
        using var installedFonts = new System.Drawing.Text.InstalledFontCollection();

        return installedFonts.Families.Any(font =>
            string.Equals(font.Name, RequiredFontName, StringComparison.OrdinalIgnoreCase));
    }

    public static async Task<string> DownloadPoppinsFontsAsync()
    {
        // The folder is reused across runs and becomes the install source.
        var downloadFolder = Path.Combine(
            Path.GetTempPath(),
            "GalroZo",
            "Fonts",
            RequiredFontName);

        Directory.CreateDirectory(downloadFolder);

        using var httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromMinutes(2)
        };

        foreach (var fontFileName in RequiredFontFiles)
        {
            var downloadUrl = GoogleFontsBaseUrl + fontFileName;
            var destinationPath = Path.Combine(downloadFolder, fontFileName);
            // Writing to a .download sibling first means a failed or partial transfer never
            // replaces a complete file. A stale sibling from an earlier run is removed first.
            var temporaryPath = destinationPath + ".download";

            if (File.Exists(temporaryPath))
            {
                File.Delete(temporaryPath);
            }

            using var response = await httpClient.GetAsync(downloadUrl);
            // A non-success status throws and stops the loop, leaving files already fetched in
            // place.
            response.EnsureSuccessStatusCode();

            using (var sourceStream = await response.Content.ReadAsStreamAsync())
            using (var destinationStream = new FileStream(
                temporaryPath,
                FileMode.Create,
                FileAccess.Write,
                FileShare.None))
            {
                await sourceStream.CopyToAsync(destinationStream);
                await destinationStream.FlushAsync();
            }

            var downloadedFile = new FileInfo(temporaryPath);

            if (!downloadedFile.Exists || downloadedFile.Length == 0)
            {
                throw new InvalidOperationException(
                    $"Downloaded font file is empty: {fontFileName}");
            }

            // File.Move without overwrite throws when the target exists, so the old file is
            // deleted first.
            if (File.Exists(destinationPath))
            {
                File.Delete(destinationPath);
            }

            File.Move(temporaryPath, destinationPath);
        }

        return downloadFolder;
    }

    public static async Task<bool> EnsurePoppinsInstalledAsync()
    {
        if (IsPoppinsInstalled())
        {
            return true;
        }

        var downloadedFontsFolder = await DownloadPoppinsFontsAsync();

        InstallPoppinsFonts(downloadedFontsFolder);

        // The method returns the result of this second check, so false means the files were copied
        // and registered but the family is still not listed.
        await Task.Delay(1000);

        return IsPoppinsInstalled();
    }

    private static void InstallPoppinsFonts(string sourceFolder)
    {
        var fontsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);

        // CreateSubKey opens the key for writing or creates it. If it returns null, this throws
        // before any file is copied.
        using var fontsRegistryKey = Registry.LocalMachine.CreateSubKey(
            @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts",
            true) ?? throw new InvalidOperationException(
                "Unable to open Windows Fonts registry key.");

        foreach (var fontFileName in RequiredFontFiles)
        {
            var sourceFilePath = Path.Combine(sourceFolder, fontFileName);

            if (!File.Exists(sourceFilePath))
            {
                throw new FileNotFoundException(
                    $"Required font file was not found: {fontFileName}",
                    sourceFilePath);
            }

            var destinationFilePath = Path.Combine(fontsFolder, fontFileName);

            File.Copy(sourceFilePath, destinationFilePath, overwrite: true);

            // Adds the copied file to the session's font table. The registry value below makes the
            // font persist after a restart.
            AddFontResource(destinationFilePath);

            var registryFontName = GetRegistryFontName(fontFileName);

            // The value data is the bare file name, resolved against the Fonts folder. For
            // example, the name "Poppins Bold (TrueType)" gets the data "Poppins-Bold.ttf".
            fontsRegistryKey.SetValue(
                registryFontName,
                fontFileName,
                RegistryValueKind.String);
        }

        // The message is sent once, after all files are added, so running windows refresh their
        // font lists.
        SendMessage(
            new IntPtr(HwndBroadcast),
            WmFontChange,
            IntPtr.Zero,
            IntPtr.Zero);
    }

    private static string GetRegistryFontName(string fontFileName)
    {
        return fontFileName switch
        {
            "Poppins-Regular.ttf" => "Poppins Regular (TrueType)",
            "Poppins-Medium.ttf" => "Poppins Medium (TrueType)",
            "Poppins-SemiBold.ttf" => "Poppins SemiBold (TrueType)",
            "Poppins-Bold.ttf" => "Poppins Bold (TrueType)",
            _ => throw new InvalidOperationException(
                $"Unknown Poppins font file: {fontFileName}")
        };
    }
}
