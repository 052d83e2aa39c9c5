namespace GalroZo.Server.Setup.Configuration;

internal class ServerInstallationSettings
{
}
