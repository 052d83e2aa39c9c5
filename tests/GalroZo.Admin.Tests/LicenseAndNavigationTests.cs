/*
 * Tests two admin screens end to end: the license screen, with WMI answers taken from a written
 * wmi.ini, and the main window's menu and its links between screens. Each test gets its own folder
 * inside the server's data folder. The constructor snapshots the machine-wide Licensing folder.
 * Dispose empties and refills that folder, clears Ui.OnForm and unsets GALROZO_WMI, so the next
 * test starts as before.
 */
using System.Text.Json;
using GalroZo.Admin.Controls;
using GalroZo.Shared.Models;
using GalroZo.Tests;

namespace GalroZo.Admin.Tests;

public sealed class LicenseAndNavigationTests : IClassFixture<AdminFixture>, IDisposable
{
    private static readonly string Licensing = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GalroZo", "Licensing");

    private readonly string _folder;
    private readonly Dictionary<string, byte[]> _savedLicensing;

    public LicenseAndNavigationTests(AdminFixture fixture)
    {
        // xUnit creates a new instance for each test, so each test gets a fresh folder.
        _folder = Directory.CreateDirectory(Path.Combine(fixture.Server.DataFolder, "licence-" + Guid.NewGuid().ToString("N"))).FullName;
        Directory.CreateDirectory(Licensing);
        _savedLicensing = Directory.GetFiles(Licensing).ToDictionary(f => f, File.ReadAllBytes);
    }

    public void Dispose()
    {
        Ui.OnForm = null;
        Environment.SetEnvironmentVariable("GALROZO_WMI", null);
        // Deleting first removes any file a test added. The saved files are then written back
        // under their full paths, so a license.json that existed before is restored.
        foreach (var file in Directory.GetFiles(Licensing))
        {
            File.Delete(file);
        }

        foreach (var saved in _savedLicensing)
        {
            File.WriteAllBytes(saved.Key, saved.Value);
        }
    }

    [Fact]
    public void License_request_carries_the_machines_values_and_a_license_for_another_request_is_refused()
    {
        var wmi = Path.Combine(_folder, "wmi.ini");
        File.WriteAllText(wmi, "[Win32_ComputerSystem]\nManufacturer=Acme\nModel=X1\n[Win32_BIOS]\nSerialNumber=BIOS-77\n[Win32_LogicalDisk]\nDeviceID=C:\nVolumeSerialNumber=DISK-88\n");
        Environment.SetEnvironmentVariable("GALROZO_WMI", wmi);
        // Removed so the request found under Licensing afterwards can only come from this run.
        // File.Delete does not throw for a missing file.
        File.Delete(Path.Combine(Licensing, "license-request.json"));
        var screen = new UcLicenseManagement();
        using var host = Ui.Host(screen);
        Ui.Field<TextBox>(screen, "txtCompanyName").Text = "Acme Ltd";
        Ui.Field<TextBox>(screen, "txtAddress").Text = "1 Main Road";
        Ui.Field<TextBox>(screen, "txtContactPerson").Text = "Asha";
        Ui.Field<TextBox>(screen, "txtContactPhone").Text = "9876543210";
        Ui.Field<TextBox>(screen, "txtContactEmail").Text = "asha@acme.example";

        var requestFile = Path.Combine(_folder, "request.json");
        // The timer passes each open form to OnForm, and this handler answers the save dialog with
        // the test's own path.
        Ui.OnForm = form => Ui.AnswerFileDialog(form, requestFile);
        Ui.Click(screen, "btnGenerateRequest");
        Ui.PumpUntil(() => File.Exists(requestFile));
        var request = JsonDocument.Parse(File.ReadAllText(requestFile)).RootElement;

        var licenseFile = Path.Combine(_folder, "license.json");
        // The license matches this machine's name and serials but carries a fresh RequestId, so it
        // belongs to some other request. The screen must refuse it with the message awaited below,
        // leave Update disabled and write no license.json.
        File.WriteAllText(licenseFile, JsonSerializer.Serialize(new
        {
            Product = "GalroZo", RequestId = Guid.NewGuid(), LicenseNo = "GZ-1", CompanyName = "Acme Ltd",
            MachineName = Environment.MachineName, MachineSerialNumber = "BIOS-77", HddSerialNumber = "DISK-88",
            NumberOfAgents = 1, LicenseStartDate = DateTime.Today, LicenseEndDate = DateTime.Today.AddYears(1)
        }));
        Ui.OnForm = form => Ui.AnswerFileDialog(form, licenseFile);
        Ui.Click(screen, "btnBrowseLicense");
        Ui.PumpUntil(() => Ui.Messages.Contains("This license was not generated from this machine's license request."));

        Assert.Equal("BIOS-77", request.GetProperty("MachineSerialNumber").GetString());
        Assert.Equal("DISK-88", request.GetProperty("HddSerialNumber").GetString());
        Assert.Equal("Acme", request.GetProperty("MachineMake").GetString());
        // The copy that the screen keeps under Licensing must be the same JSON as the exported
        // request.
        Assert.Equal(request.GetRawText(), JsonDocument.Parse(File.ReadAllText(Path.Combine(Licensing, "license-request.json"))).RootElement.GetRawText());
        Assert.False(Ui.Field<Button>(screen, "btnUpdateLicense").Enabled);
        Assert.False(File.Exists(Path.Combine(Licensing, "license.json")));
    }

    [Fact]
    public void Main_window_menu_and_screen_events_open_new_screens()
    {
        // The main window opens on the dashboard, and that instance is kept to check later that it
        // was disposed.
        using var main = new FrmAdminMain();
        main.Show();
        var dashboard = Assert.IsType<UcDashboard>(main.CurrentScreen);
        var menu = new Dictionary<string, Type>
        {
            ["btnScanManagement"] = typeof(UcScanManagement),
            ["btnScanPolicy"] = typeof(UcScanPolicy),
            ["btnScanHistory"] = typeof(UcScanHistory),
            ["btnFindings"] = typeof(UcFindings),
            ["btnDetectors"] = typeof(UcDetectors),
            ["btnSharedAccess"] = typeof(UcSharedAccess),
            ["btnSettings"] = typeof(UcSettings),
            ["btnLicense"] = typeof(UcLicenseManagement),
            ["btnDashboard"] = typeof(UcDashboard)
        };

        // Each menu button must replace the current screen with its screen type. The list ends on
        // btnDashboard, so the dashboard checked next is a new instance.
        foreach (var item in menu)
        {
            Ui.Click(main, item.Key);
            Assert.IsType(item.Value, main.CurrentScreen);
        }

        Assert.True(dashboard.IsDisposed);
        // Calls the link handlers directly with a null sender and null arguments. This works only
        // if the handlers ignore both.
        Ui.Call(main.CurrentScreen, "LnkViewAgents_LinkClicked", null, null);
        Assert.IsType<UcScanManagement>(main.CurrentScreen);
        Ui.Click(main, "btnDashboard");
        Ui.Call(main.CurrentScreen, "LnkViewScanHistory_LinkClicked", null, null);
        var history = Assert.IsType<UcScanHistory>(main.CurrentScreen);
        // Raises the history screen's event through its backing field with a made-up job. The main
        // window must switch to scan details, and Back must return to history.
        Ui.Field<EventHandler<ScanJob>>(history, "ScanDetailsRequested").Invoke(history, new ScanJob { ScanJobId = Guid.NewGuid() });
        var details = Assert.IsType<UcScanDetails>(main.CurrentScreen);
        Ui.Click(details, "btnBack");
        Assert.IsType<UcScanHistory>(main.CurrentScreen);
    }
}
