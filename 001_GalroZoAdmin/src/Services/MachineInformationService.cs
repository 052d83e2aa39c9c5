/*
 * Collects details that identify the local machine into a MachineInformation object: machine name,
 * manufacturer, model, BIOS serial, operating system name and system-drive serial.
 * InstalledLicenseService compares the name and the two serials with the license file. The
 * hardware values come from the GetComputerSystemValue, GetBiosValue and
 * GetSystemDriveSerialNumber helpers. The OS name comes from the registry, with a .NET fallback.
 */
using System;
using System.Management;

namespace GalroZo.Admin.Services;

public static partial class MachineInformationService
{
    public static MachineInformation GetMachineInformation()
    {
        return new MachineInformation
        {
            MachineName = Environment.MachineName,
            Manufacturer = GetComputerSystemValue("Manufacturer"),
            Model = GetComputerSystemValue("Model"),
            SerialNumber = GetBiosValue("SerialNumber"),
            OperatingSystem = GetOperatingSystemName(),
            HddSerialNumber = GetSystemDriveSerialNumber()
        };
    }

    /// <summary>
    /// If both ProductName and DisplayVersion are set under the Windows NT CurrentVersion registry
    /// key, returns them joined by a space. If only ProductName is set, returns that alone. If
    /// neither value helps, or the read throws, returns Environment.OSVersion.VersionString.
    /// </summary>
    private static string GetOperatingSystemName()
    {
        try
        {
            var productName = Microsoft.Win32.Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion",
                "ProductName",
                string.Empty)?.ToString() ?? string.Empty;

            var displayVersion = Microsoft.Win32.Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion",
                "DisplayVersion",
                string.Empty)?.ToString() ?? string.Empty;

            if (!string.IsNullOrWhiteSpace(productName) &&
                !string.IsNullOrWhiteSpace(displayVersion))
            {
                return productName + " " + displayVersion;
            }

            if (!string.IsNullOrWhiteSpace(productName))
            {
                return productName;
            }
        }
        catch
        {
            // Fall through to the generic .NET value.
        }

        return Environment.OSVersion.VersionString;
    }
}

public sealed class MachineInformation
{
    public string MachineName { get; set; } = string.Empty;
    public string Manufacturer { get; set; } = string.Empty;
    public string Model { get; set; } = string.Empty;
    public string SerialNumber { get; set; } = string.Empty;
    public string OperatingSystem { get; set; } = string.Empty;
    public string HddSerialNumber { get; set; } = string.Empty;
}
