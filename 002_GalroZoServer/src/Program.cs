/*
 * Builds an ASP.NET Core web host that runs as a Windows service and listens for HTTP on port 7001
 * on every network interface. It registers controllers, Swagger, the SQL connection factory and
 * the repositories and services, then builds the app. Before the request pipeline starts, it calls
 * TrialInstallationStore.GetOrCreate.
 */
using GalroZo.Server.Database;
using GalroZo.Server.Repositories;
using GalroZo.Server.Services;
using GalroZo.Shared.Licensing;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

class Program
{
    static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Host.UseWindowsService();

        builder.WebHost.UseUrls("http://0.0.0.0:7001");

        builder.Services.AddControllers();
        builder.Services.AddEndpointsApiExplorer();
        builder.Services.AddSwaggerGen();

        // One connection factory is shared by the whole process, while each repository and the
        // validation service get a new instance per request scope.
        builder.Services.AddSingleton<SqlConnectionFactory>();
        builder.Services.AddScoped<DashboardRepository>();
        builder.Services.AddScoped<DetectorPackageRepository>();
        builder.Services.AddScoped<DetectorCatalogRepository>();
        builder.Services.AddScoped<AgentRepository>();
        builder.Services.AddScoped<ScanJobRepository>();
        builder.Services.AddScoped<ScannedFileRepository>();
        builder.Services.AddScoped<PiiFindingRepository>();
        builder.Services.AddScoped<AgentScanPolicyRepository>();
        builder.Services.AddScoped<AgentCommandRepository>();
        builder.Services.AddScoped<SharedAccessConfigurationRepository>();
        builder.Services.AddScoped<SharedAccessRepository>();
        builder.Services.AddScoped<TrialLicenseRepository>();
        builder.Services.AddScoped<TrialLicenseValidationService>();

        var app = builder.Build();
        // This runs once at startup, after the app is built and before app.Run serves any request.
        TrialInstallationStore.GetOrCreate();
        app.UseSwagger();
        app.UseSwaggerUI();
        app.UseAuthorization();
        app.MapControllers();

        app.Run();
    }
}
