using System;
using System.Management;

namespace GalroZo.Admin.Services;

/// <summary>
/// The machine values that a licence request is tied to, read from WMI. Each returns "" when WMI
/// has no such value or cannot be queried.
/// </summary>
public static partial class MachineInformationService
{
    private static string GetComputerSystemValue(string propertyName) =>
        GetWmiValue("Win32_ComputerSystem", propertyName, null);

    private static string GetBiosValue(string propertyName) =>
        GetWmiValue("Win32_BIOS", propertyName, null);

    /// <summary>
    /// The volume serial of the drive Windows runs from, such as C:.
    /// </summary>
    private static string GetSystemDriveSerialNumber()
    {
        var systemDrive = Environment.GetEnvironmentVariable("SystemDrive");
        return GetWmiValue(
            "Win32_LogicalDisk",
            "VolumeSerialNumber",
            string.IsNullOrEmpty(systemDrive) ? null : $"DeviceID = '{systemDrive}'");
    }

    private static string GetWmiValue(string className, string propertyName, string? condition)
    {
        try
        {
            using var searcher = new ManagementObjectSearcher(
                $"SELECT {propertyName} FROM {className}" + (condition == null ? "" : " WHERE " + condition));

            foreach (ManagementBaseObject item in searcher.Get())
            {
                var value = item[propertyName]?.ToString()?.Trim();
                if (!string.IsNullOrEmpty(value))
                {
                    return value!;
                }
            }
        }
        catch
        {
        }

        return "";
    }
}
