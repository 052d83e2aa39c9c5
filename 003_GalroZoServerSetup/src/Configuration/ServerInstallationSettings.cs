using System.Security.Cryptography;
using System.Text;

namespace GalroZo.Server.Setup.Configuration;

internal class ServerInstallationSettings
{
    /// <summary>
    /// The SQL Server password is kept in serverinstallsettings.json encrypted for the current
    /// user (DPAPI) and base64-encoded, never as plain text.
    /// </summary>
    public static string ProtectPassword(string password) =>
        Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser));

    public static string UnprotectPassword(string protectedPassword) =>
        Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(protectedPassword), null, DataProtectionScope.CurrentUser));
}
