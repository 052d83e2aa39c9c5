/*
 * Checks whether a valid license for this machine is installed, by reading license.json under the
 * common application data folder. It checks, in order, the product name, license number, request
 * ID, a date range that contains today, and at least one agent. It then compares the machine name,
 * BIOS serial and disk serial with MachineInformationService. Any failed check or exception
 * returns false with a null licenseInfo. The license object is handed out only when every check
 * passes.
 */
using System;
using System.IO;
using System.Text.Json;

namespace GalroZo.Admin.Services
{
    public static class InstalledLicenseService
    {
        private static readonly string LicenseFilePath =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "GalroZo",
                "Licensing",
                "license.json");

        private const string ProductName = "GalroZo";

        public static bool TryGetValidLicense(out InstalledLicenseInfo? licenseInfo)
        {
            licenseInfo = null;

            try
            {
                if (!File.Exists(LicenseFilePath))
                {
                    return false;
                }

                var json = File.ReadAllText(LicenseFilePath);

                // Default serializer options are used, so JSON property names must match exactly
                // in case: "LicenseNo" binds, "licenseNo" does not.
                var license = JsonSerializer.Deserialize<InstalledLicenseInfo>(json);

                if (license is null)
                {
                    return false;
                }

                if (!string.Equals(license.Product, ProductName, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(license.LicenseNo))
                {
                    return false;
                }

                if (license.RequestId == Guid.Empty)
                {
                    return false;
                }

                // A missing or unset date deserializes to default(DateTime) and fails this check.
                if (license.LicenseStartDate == default ||
                    license.LicenseEndDate == default)
                {
                    return false;
                }

                // Only the date parts are compared, so a license that starts and ends on the same
                // day is valid for that whole day.
                if (license.LicenseEndDate.Date < license.LicenseStartDate.Date)
                {
                    return false;
                }

                // Uses the local date, so validity follows the machine's clock and time zone.
                var today = DateTime.Today;

                if (today < license.LicenseStartDate.Date)
                {
                    return false;
                }

                if (today > license.LicenseEndDate.Date)
                {
                    return false;
                }

                // Zero or a negative agent count rejects the license.
                if (license.NumberOfAgents < 1)
                {
                    return false;
                }

                var currentMachine = MachineInformationService.GetMachineInformation();

                // Values are trimmed and compared case-insensitively. Null on both sides counts as
                // a match, so a missing value in the file matches a missing value on the machine.
                if (!string.Equals(
                        license.MachineName?.Trim(),
                        currentMachine.MachineName?.Trim(),
                        StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                // The license's machine serial is checked against the value GetMachineInformation
                // reads from the BIOS.
                if (!string.Equals(
                        license.MachineSerialNumber?.Trim(),
                        currentMachine.SerialNumber?.Trim(),
                        StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                if (!string.Equals(
                        license.HddSerialNumber?.Trim(),
                        currentMachine.HddSerialNumber?.Trim(),
                        StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                licenseInfo = license;
                return true;
            }
            catch
            {
                // Any exception, such as an unreadable file or malformed JSON, means no valid
                // license.
                licenseInfo = null;
                return false;
            }
        }

    }

    /// <summary>
    /// Matches the fields of license.json. CompanyName and GeneratedOnUtc are read but not checked
    /// by TryGetValidLicense.
    /// </summary>
    public sealed class InstalledLicenseInfo
    {
        public Guid RequestId { get; set; }

        public string Product { get; set; } = string.Empty;

        public string LicenseNo { get; set; } = string.Empty;

        public string CompanyName { get; set; } = string.Empty;

        public string MachineName { get; set; } = string.Empty;

        public string MachineSerialNumber { get; set; } = string.Empty;

        public string HddSerialNumber { get; set; } = string.Empty;

        public int NumberOfAgents { get; set; }

        public DateTime LicenseStartDate { get; set; }

        public DateTime LicenseEndDate { get; set; }

        public DateTime GeneratedOnUtc { get; set; }
    }
}
