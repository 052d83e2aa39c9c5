/*
 * Shows one scan job's files as a drill-down list. The host calls SetScan, and then Load fills the
 * title and description. Load also fetches the files through ScannedFileClient, using the PII-only
 * or the full query according to the flag. A View click raises ScannedFileDetailsRequested with
 * the file and the scan context, so the host can build the details screen and its way back. The
 * control owns its HttpClient and disposes it along with itself.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

/// <summary>
/// Lists the files of one scan job: every file processed, or only the files with built-in PII
/// findings. A file's View asks for its details.
/// </summary>
public class UcScanFiles : UcDrillDownList
{
    /// <summary>
    /// Owned by this control and released in Dispose(bool).
    /// </summary>
    private readonly HttpClient _httpClient = new HttpClient();
    private readonly ScannedFileClient _scannedFileClient;

    private Guid _agentId;
    private string _agentName = string.Empty;
    private Guid _scanJobId;
    private string _startedDisplay = string.Empty;
    private string _completedDisplay = string.Empty;
    private bool _piiOnly;

    public UcScanFiles()
    {
        _scannedFileClient = new ScannedFileClient(_httpClient);

        Name = "UcScanFiles";
        // The data property names must match ScannedFile's properties, because the grid does not
        // auto-generate columns.
        AddColumn("colFileName", "File Name", "FileName", 180);
        AddColumn("colFilePath", "Full File Path", "FilePath", 380);
        AddColumn("colType", "Type", "FileExtension", 70);
        AddColumn("colStatus", "Status", "ProcessingStatus", 110);
        AddColumn("colFindings", "Findings", "FindingsCount", 90);
        AddColumn("colError", "Error", "ErrorMessage", 200);

        Load += UcScanFiles_Load;
    }

    public event EventHandler<ScannedFileDetailsRequestedEventArgs>? ScannedFileDetailsRequested;

    /// <summary>
    /// Must be called before the control is first shown, since Load fires once.
    /// </summary>
    public void SetScan(Guid agentId, string agentName, Guid scanJobId, string startedDisplay, string completedDisplay, bool piiOnly)
    {
        _agentId = agentId;
        _agentName = agentName;
        _scanJobId = scanJobId;
        _startedDisplay = startedDisplay;
        _completedDisplay = completedDisplay;
        _piiOnly = piiOnly;
    }

    /// <summary>
    /// This is async void because it is an event handler; LoadFilesAsync catches its own
    /// exceptions, so a failed load only shows a message box.
    /// </summary>
    private async void UcScanFiles_Load(object? sender, EventArgs e)
    {
        lblTitle.Text = _piiOnly ? "PII Files" : "Files Processed";
        lblDescription.Text = $"Agent: {_agentName}   |   Started: {_startedDisplay}   |   Completed: {_completedDisplay}";
        await LoadFilesAsync();
    }

    private async Task LoadFilesAsync()
    {
        try
        {
            List<ScannedFile> files = _piiOnly
                ? await _scannedFileClient.GetBuiltInPiiFilesAsync(UcSettings.ServerUrl, _scanJobId)
                : await _scannedFileClient.GetScannedFilesAsync(UcSettings.ServerUrl, _scanJobId);

            dgvItems.DataSource = files;
            // For example, one file gives "1 file", and zero or three give "0 files" or "3 files".
            lblCount.Text = files.Count == 1 ? "1 file" : $"{files.Count} files";
        }
        catch (Exception ex)
        {
            // On failure the grid keeps whatever it held, which is empty on first load, and the
            // count label stays blank.
            MessageBox.Show(
                "Unable to load the scan's files.\r\n\r\n" + ex.Message,
                "Scan Files Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    protected override void ViewItem(object item)
    {
        if (item is not ScannedFile file)
        {
            return;
        }

        // Carries the scan context along with the file, so the handler needs no state of its own
        // to build the details screen.
        ScannedFileDetailsRequested?.Invoke(this, new ScannedFileDetailsRequestedEventArgs(
            file, _agentId, _agentName, _scanJobId, _startedDisplay, _completedDisplay));
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _httpClient.Dispose();
        }

        base.Dispose(disposing);
    }
}
