/*
 * Runs a two-stage licensing screen. The first stage collects customer and machine details into a
 * request file. The second checks a license file issued against that request and installs it. On
 * construction it restores a request saved in the shared application-data folder and locks the
 * form. If no saved request can be read, it fills the machine fields from
 * MachineInformationService and leaves the customer fields editable. A browsed license is compared
 * field by field with _currentRequest and held in _selectedLicense, and Update copies that file to
 * the local license path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.Json;
using System.Windows.Forms;
using GalroZo.Admin.Services;

namespace GalroZo.Admin.Controls;

/// <summary>
/// State between button clicks lives only in _currentRequest and _selectedLicense. On disk, it uses
/// the three static paths at the bottom of the class.
/// </summary>
public class UcLicenseManagement : UserControl
{
    /// <summary>
    /// Written into every generated request and compared case-insensitively with the Product field
    /// of a browsed license.
    /// </summary>
    private const string ProductName = "GalroZo";

    /// <summary>
    /// The request a license must match. It is set when a saved request loads or a new one is
    /// written, and cleared in the editable state. While it is null, browsing a license always
    /// fails with the "could not be loaded" message.
    /// </summary>
    private LicenseRequestData? _currentRequest;
    /// <summary>
    /// Holds a license only after it has passed every check in ValidateLicenseAgainstRequest. Both
    /// state setters and the start of each validation reset it, so Update needs a fresh successful
    /// browse.
    /// </summary>
    private LicenseData? _selectedLicense;

    /// <summary>
    /// Disposed in Dispose when set. InitializeComponent never assigns it, so it stays null here.
    /// </summary>
    private IContainer? components = null;

    private Label lblTitle;
    private Label lblDescription;
    private TableLayoutPanel tlpMain;
    private TableLayoutPanel tlpTop;
    private TableLayoutPanel tlpBottom;

    private Panel pnlCustomerDetails;
    private Label lblCustomerSection;
    private Label lblCompanyName;
    private TextBox txtCompanyName;
    private Label lblAddress;
    private TextBox txtAddress;
    private Label lblContactPerson;
    private TextBox txtContactPerson;
    private Label lblContactPhone;
    private TextBox txtContactPhone;
    private Label lblContactEmail;
    private TextBox txtContactEmail;

    private Panel pnlMachineDetails;
    private Label lblMachineSection;
    private Label lblMachineName;
    private TextBox txtMachineName;
    private Label lblMachineMake;
    private TextBox txtMachineMake;
    private Label lblMachineModel;
    private TextBox txtMachineModel;
    private Label lblMachineSerial;
    private TextBox txtMachineSerial;
    private Label lblMachineOs;
    private TextBox txtMachineOs;
    private Label lblHddSerial;
    private TextBox txtHddSerial;

    private Panel pnlLicenseRequest;
    private Label lblLicenseRequestSection;
    private Label lblRequestHelp;
    private Label lblAgentCount;
    private NumericUpDown numAgentCount;
    private Button btnGenerateRequest;

    private Panel pnlLicenseActivation;
    private Label lblLicenseActivationSection;
    private Label lblLicenseActivationInfo;
    private Label lblLicenseStatus;
    private Label lblLicenseNoCaption;
    private Label lblLicenseNoValue;
    private Label lblValidFromCaption;
    private Label lblValidFromValue;
    private Label lblValidUntilCaption;
    private Label lblValidUntilValue;
    private Label lblLicensedAgentsCaption;
    private Label lblLicensedAgentsValue;
    private TextBox txtLicenseFile;
    private Button btnBrowseLicense;
    private Button btnUpdateLicense;

    public UcLicenseManagement()
    {
        // Controls must exist before handlers are attached and state is loaded into them.
        InitializeComponent();

        btnGenerateRequest.Click += btnGenerateRequest_Click;
        btnBrowseLicense.Click += btnBrowseLicense_Click;
        btnUpdateLicense.Click += btnUpdateLicense_Click;

        // Order matters: LoadInitialState sets the button states first. LoadInstalledLicense can
        // then disable Browse and Update again if a valid license is already installed, which
        // overrides the request-generated state.
        LoadInitialState();
        LoadInstalledLicense();
    }

    private void LoadInstalledLicense()
    {
        // Returns early when no valid license is reported, and also when a true result comes with
        // a null license. In both cases the "Not Licensed" text and grey colour set in
        // InitializeComponent remain.
        if (!InstalledLicenseService.TryGetValidLicense(out var license) || license == null)
        {
            return;
        }

        // Replaces the unlicensed status text and colour set in InitializeComponent.
        lblLicenseStatus.Text = "● Licensed";
        lblLicenseStatus.ForeColor = Color.FromArgb(22, 163, 74);
        lblLicenseNoValue.Text = license.LicenseNo;
        // Both dates use a two-digit day, abbreviated month name and four-digit year, matching the
        // format of the activation message.
        lblValidFromValue.Text = license.LicenseStartDate.ToString("dd-MMM-yyyy");
        lblValidUntilValue.Text = license.LicenseEndDate.ToString("dd-MMM-yyyy");
        lblLicensedAgentsValue.Text = license.NumberOfAgents.ToString();

        // With a license installed, both activation buttons are disabled, so no other license can
        // be browsed or installed from this screen.
        btnBrowseLicense.Enabled = false;
        btnBrowseLicense.Cursor = Cursors.Default;

        btnUpdateLicense.Enabled = false;
        btnUpdateLicense.Cursor = Cursors.Default;
    }

    private void LoadInitialState()
    {
        // A readable saved request locks the form into the request-generated state. If the file is
        // missing or fails to load, the form falls back to a fresh, editable request with live
        // machine details.
        if (File.Exists(LocalRequestFilePath))
        {
            if (LoadExistingLicenseRequest())
            {
                SetRequestGeneratedState();
                return;
            }
        }

        // Machine fields are filled from the live machine only on this path. A loaded request
        // shows the machine values it recorded instead.
        LoadMachineInformation();
        SetNewRequestState();
    }

    private void LoadMachineInformation()
    {
        // Values are copied as returned. ValidateLicenseRequest later refuses to generate a
        // request if the machine name, serial or HDD serial is blank.
        var machineInformation = MachineInformationService.GetMachineInformation();

        txtMachineName.Text = machineInformation.MachineName;
        txtMachineMake.Text = machineInformation.Manufacturer;
        txtMachineModel.Text = machineInformation.Model;
        txtMachineSerial.Text = machineInformation.SerialNumber;
        txtMachineOs.Text = machineInformation.OperatingSystem;
        txtHddSerial.Text = machineInformation.HddSerialNumber;
    }

    private bool LoadExistingLicenseRequest()
    {
        try
        {
            // Any read, parse or rewrite failure in this block goes to the catch, which clears
            // _currentRequest and returns false.
            var json = File.ReadAllText(LocalRequestFilePath);

            var request =
                JsonSerializer.Deserialize<LicenseRequestData>(json);

            if (request == null)
            {
                return false;
            }

            // A saved request with a blank machine name takes the current machine name, and the
            // file is rewritten, indented. The stored request and later license comparisons then
            // both use that name.
            if (string.IsNullOrWhiteSpace(request.MachineName))
            {
                var machineInformation =
                    MachineInformationService.GetMachineInformation();

                request.MachineName = machineInformation.MachineName;

                var serializerOptions = new JsonSerializerOptions
                {
                    WriteIndented = true
                };

                var refreshedJson =
                    JsonSerializer.Serialize(request, serializerOptions);

                File.WriteAllText(LocalRequestFilePath, refreshedJson);
            }

            // Set before the text boxes are filled. A return of true therefore always leaves a
            // request to validate licenses against.
            _currentRequest = request;

            txtCompanyName.Text = request.CompanyName;
            txtAddress.Text = request.Address;
            txtContactPerson.Text = request.ContactPersonName;
            txtContactPhone.Text = request.ContactPersonPhone;
            txtContactEmail.Text = request.ContactPersonEmail;

            txtMachineName.Text = request.MachineName;
            txtMachineMake.Text = request.MachineMake;
            txtMachineModel.Text = request.MachineModel;
            txtMachineSerial.Text = request.MachineSerialNumber;
            txtMachineOs.Text = request.MachineOS;
            txtHddSerial.Text = request.HddSerialNumber;

            // The stored agent count is clamped into the spinner's range of 1 to 10000 first,
            // because NumericUpDown.Value throws outside Minimum to Maximum. For example, a stored
            // 0 shows as 1 and 25000 shows as 10000. The request object keeps its original number,
            // and that number is what a license is compared with.
            var numberOfAgents = (decimal)request.NumberOfAgents;

            if (numberOfAgents < numAgentCount.Minimum)
            {
                numberOfAgents = numAgentCount.Minimum;
            }

            if (numberOfAgents > numAgentCount.Maximum)
            {
                numberOfAgents = numAgentCount.Maximum;
            }

            numAgentCount.Value = numberOfAgents;

            return true;
        }
        catch
        {
            // The caller then runs SetNewRequestState, which also clears the license selection.
            _currentRequest = null;
            return false;
        }
    }

    private void btnGenerateRequest_Click(object? sender, EventArgs e)
    {
        // Validation shows its own warning and focuses the field concerned, so a failure simply
        // returns.
        if (!ValidateLicenseRequest())
        {
            return;
        }

        GenerateLicenseRequestFile();
    }

    private void GenerateLicenseRequestFile()
    {
        // Every text field is trimmed when stored, and the license comparison trims both sides, so
        // surrounding spaces never cause a mismatch. The new Guid ties an issued license to this
        // exact request.
        var request = new LicenseRequestData
        {
            Product = ProductName,
            RequestId = Guid.NewGuid(),
            RequestedOnUtc = DateTime.UtcNow,
            CompanyName = txtCompanyName.Text.Trim(),
            Address = txtAddress.Text.Trim(),
            ContactPersonName = txtContactPerson.Text.Trim(),
            ContactPersonPhone = txtContactPhone.Text.Trim(),
            ContactPersonEmail = txtContactEmail.Text.Trim(),
            MachineName = txtMachineName.Text.Trim(),
            MachineMake = txtMachineMake.Text.Trim(),
            MachineModel = txtMachineModel.Text.Trim(),
            MachineSerialNumber = txtMachineSerial.Text.Trim(),
            MachineOS = txtMachineOs.Text.Trim(),
            HddSerialNumber = txtHddSerial.Text.Trim(),
            NumberOfAgents = Convert.ToInt32(numAgentCount.Value)
        };

        var serializerOptions = new JsonSerializerOptions
        {
            WriteIndented = true
        };

        // The JSON is built once and written unchanged to both destinations below.
        var requestJson = JsonSerializer.Serialize(request, serializerOptions);

        // Strips characters that cannot appear in a file name. For example, a company named "A/B
        // Ltd" suggests GalroZo_LicenseRequest_A_B Ltd.json.
        var safeCompanyName = CreateSafeFileName(request.CompanyName);

        using var saveDialog = new SaveFileDialog
        {
            Title = "Save License Request",
            Filter = "GalroZo License Request (*.json)|*.json",
            DefaultExt = "json",
            AddExtension = true,
            FileName =
                $"GalroZo_LicenseRequest_{safeCompanyName}.json"
        };

        // Cancelling writes nothing and leaves the form editable with its current input.
        if (saveDialog.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        try
        {
            // The user's copy is written first. If that write fails, nothing local is written. If
            // the local write fails after the user's copy succeeded, the error says the save was
            // incomplete. In both cases the form stays editable.
            File.WriteAllText(saveDialog.FileName, requestJson);

            // CreateDirectory does nothing when the folder already exists, so this is safe to
            // repeat before each write.
            Directory.CreateDirectory(LicenseDataFolder);
            File.WriteAllText(LocalRequestFilePath, requestJson);

            // Only after both writes succeed does this request become the one licenses are checked
            // against, and the form locks.
            _currentRequest = request;
            SetRequestGeneratedState();

            MessageBox.Show(
                "License request generated successfully.\n\n" +
                "The request details have now been locked.\n\n" +
                "Please attach the saved request file and send it to Ixdenex for license generation.",
                "License Request Generated",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "The license request could not be saved completely.\n\n" +
                ex.Message,
                "License Request",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    private void btnBrowseLicense_Click(object? sender, EventArgs e)
    {
        // CheckFileExists and CheckPathExists make the dialog reject names that do not exist
        // before this method receives a path.
        using var openDialog = new OpenFileDialog
        {
            Title = "Select GalroZo License File",
            Filter = "GalroZo License (*.json)|*.json",
            FilterIndex = 1,
            RestoreDirectory = true,
            CheckFileExists = true,
            CheckPathExists = true,
            Multiselect = false
        };

        if (openDialog.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        ValidateSelectedLicense(openDialog.FileName);
    }

    private void ValidateSelectedLicense(string filePath)
    {
        // Clears any earlier accepted license and disables Update before anything else, so every
        // failure path below leaves no license selected.
        _selectedLicense = null;
        btnUpdateLicense.Enabled = false;
        btnUpdateLicense.Cursor = Cursors.Default;

        try
        {
            // Without a request there is nothing to compare against. Throwing routes this case to
            // the shared error message in the catch.
            if (_currentRequest == null)
            {
                throw new InvalidOperationException(
                    "The original license request could not be loaded.");
            }

            var licenseContent = File.ReadAllText(filePath);

            var license =
                JsonSerializer.Deserialize<LicenseData>(licenseContent);

            if (license == null)
            {
                throw new InvalidDataException(
                    "The selected file does not contain valid license information.");
            }

            // Returns an empty string when all checks pass, otherwise the message of the first
            // check that fails.
            var validationMessage = ValidateLicenseAgainstRequest(
                license,
                _currentRequest);

            if (!string.IsNullOrWhiteSpace(validationMessage))
            {
                // A rejected file clears the path box. btnUpdateLicense_Click also requires that
                // box to name an existing file.
                txtLicenseFile.Clear();

                MessageBox.Show(
                    validationMessage,
                    "Invalid License",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                return;
            }

            // The path is kept because Update copies the file from this path rather than
            // serializing _selectedLicense again.
            txtLicenseFile.Text = filePath;
            _selectedLicense = license;

            btnUpdateLicense.Enabled = true;
            btnUpdateLicense.Cursor = Cursors.Hand;

            MessageBox.Show(
                "License file validated successfully.\n\n" +
                $"License No.: {license.LicenseNo}\n\n" +
                "Click Update License to activate GalroZo.",
                "License Validated",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            txtLicenseFile.Clear();

            MessageBox.Show(
                "The selected license file could not be validated.\n\n" +
                ex.Message,
                "Invalid License",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure. The order is product, license
    /// number, request id presence and match, company, machine name, machine serial, HDD serial,
    /// agent count, then dates. The name and serial fields are compared trimmed and
    /// case-insensitively. A null field in the license never equals the request's string, even an
    /// empty one.
    /// </summary>
    private static string ValidateLicenseAgainstRequest(
        LicenseData license,
        LicenseRequestData request)
    {
        if (!string.Equals(
            license.Product,
            ProductName,
            StringComparison.OrdinalIgnoreCase))
        {
            return "This license is not for GalroZo.";
        }

        if (string.IsNullOrWhiteSpace(license.LicenseNo))
        {
            return "License Number is missing.";
        }

        // A license with no request id is reported separately from one whose id belongs to a
        // different request.
        if (license.RequestId == Guid.Empty)
        {
            return "Request ID is missing from the license.";
        }

        // The id comparison alone ties the license to the request saved on this machine. The name
        // and serial checks then confirm the hardware details it carries.
        if (license.RequestId != request.RequestId)
        {
            return
                "This license was not generated from this machine's license request.";
        }

        if (!string.Equals(
            license.CompanyName?.Trim(),
            request.CompanyName.Trim(),
            StringComparison.OrdinalIgnoreCase))
        {
            return
                "The company name in the license does not match the license request.";
        }

        if (!string.Equals(
            license.MachineName?.Trim(),
            request.MachineName.Trim(),
            StringComparison.OrdinalIgnoreCase))
        {
            return
                "The machine name in the license does not match the license request.";
        }

        if (!string.Equals(
            license.MachineSerialNumber?.Trim(),
            request.MachineSerialNumber.Trim(),
            StringComparison.OrdinalIgnoreCase))
        {
            return
                "The machine serial number in the license does not match this machine.";
        }

        if (!string.Equals(
            license.HddSerialNumber?.Trim(),
            request.HddSerialNumber.Trim(),
            StringComparison.OrdinalIgnoreCase))
        {
            return
                "The HDD serial number in the license does not match this machine.";
        }

        // The agent count must be at least 1 and equal the requested count exactly. A license for
        // more agents than were requested is also rejected.
        if (license.NumberOfAgents < 1)
        {
            return "The license contains an invalid number of agents.";
        }

        if (license.NumberOfAgents != request.NumberOfAgents)
        {
            return
                "The number of agents in the license does not match the license request.";
        }

        // A date missing from the JSON deserializes to default(DateTime), so that value counts as
        // absent.
        if (license.LicenseStartDate == default)
        {
            return "License Start Date is missing.";
        }

        if (license.LicenseEndDate == default)
        {
            return "License End Date is missing.";
        }

        // Only calendar dates are compared, so a license that starts and ends on the same day
        // passes.
        if (license.LicenseEndDate.Date < license.LicenseStartDate.Date)
        {
            return "The license validity dates are invalid.";
        }

        // Compared against the local date with the end date inclusive. A license therefore stays
        // acceptable through its final day and is rejected from the next day on.
        if (DateTime.Today > license.LicenseEndDate.Date)
        {
            return "This license has already expired.";
        }

        return string.Empty;
    }

    private void btnUpdateLicense_Click(object? sender, EventArgs e)
    {
        // Update is disabled whenever no license is selected. This guard covers any other route
        // into the handler.
        if (_selectedLicense == null)
        {
            MessageBox.Show(
                "Please browse and select a valid license file first.",
                "License Activation",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);

            return;
        }

        var selectedLicenseFile = txtLicenseFile.Text.Trim();

        // Checked again because the file may have been moved or deleted since it was validated.
        if (string.IsNullOrWhiteSpace(selectedLicenseFile) ||
            !File.Exists(selectedLicenseFile))
        {
            MessageBox.Show(
                "The selected license file could not be found.",
                "License Activation",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return;
        }

        try
        {
            Directory.CreateDirectory(LicenseDataFolder);

            // Copies the browsed file over any existing local license. The JSON is not serialized
            // again.
            File.Copy(
                selectedLicenseFile,
                LocalLicenseFilePath,
                overwrite: true);

            MessageBox.Show(
                "GalroZo has been activated successfully.\n\n" +
                $"License No.: {_selectedLicense.LicenseNo}\n" +
                $"Valid From: {_selectedLicense.LicenseStartDate:dd-MMM-yyyy}\n" +
                $"Valid Until: {_selectedLicense.LicenseEndDate:dd-MMM-yyyy}\n" +
                $"Licensed Agents: {_selectedLicense.NumberOfAgents}",
                "License Activated",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);

            // Both buttons are disabled after a successful install, matching the state
            // LoadInstalledLicense sets below.
            btnUpdateLicense.Enabled = false;
            btnUpdateLicense.Cursor = Cursors.Default;

            btnBrowseLicense.Enabled = false;
            btnBrowseLicense.Cursor = Cursors.Default;

            // Refreshes the status, number, dates and agent labels through
            // InstalledLicenseService.
            LoadInstalledLicense();
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "The license could not be installed.\n\n" +
                ex.Message,
                "License Activation",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Editable state: clears both the request and the license, unlocks the customer fields and the
    /// agent spinner, and enables only Generate. The machine fields stay read-only from
    /// InitializeComponent.
    /// </summary>
    private void SetNewRequestState()
    {
        _currentRequest = null;
        _selectedLicense = null;

        txtCompanyName.ReadOnly = false;
        txtAddress.ReadOnly = false;
        txtContactPerson.ReadOnly = false;
        txtContactPhone.ReadOnly = false;
        txtContactEmail.ReadOnly = false;

        numAgentCount.Enabled = true;

        btnGenerateRequest.Enabled = true;
        // Sets by hand the same colours ConfigurePrimaryButton applies, undoing the grey of the
        // locked state.
        btnGenerateRequest.BackColor =
            Color.FromArgb(13, 110, 253);
        btnGenerateRequest.ForeColor = Color.White;
        btnGenerateRequest.Cursor = Cursors.Hand;

        txtLicenseFile.Clear();

        btnBrowseLicense.Enabled = false;
        btnBrowseLicense.Cursor = Cursors.Default;

        btnUpdateLicense.Enabled = false;
        btnUpdateLicense.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Locked state once a request exists. Customer fields and the agent count are frozen so the
    /// screen matches the request a license is compared with. Generate is disabled and greyed,
    /// Browse is enabled, and Update waits for a validated file.
    /// </summary>
    private void SetRequestGeneratedState()
    {
        _selectedLicense = null;

        SetCustomerTextBoxLocked(txtCompanyName);
        SetCustomerTextBoxLocked(txtAddress);
        SetCustomerTextBoxLocked(txtContactPerson);
        SetCustomerTextBoxLocked(txtContactPhone);
        SetCustomerTextBoxLocked(txtContactEmail);

        numAgentCount.Enabled = false;

        btnGenerateRequest.Enabled = false;
        btnGenerateRequest.BackColor =
            Color.FromArgb(226, 232, 240);
        btnGenerateRequest.ForeColor =
            Color.FromArgb(100, 116, 139);
        btnGenerateRequest.Cursor = Cursors.Default;

        txtLicenseFile.Clear();

        btnBrowseLicense.Enabled = true;
        btnBrowseLicense.Cursor = Cursors.Hand;

        btnUpdateLicense.Enabled = false;
        btnUpdateLicense.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Besides making the box read-only, this greys it and removes it from the tab order. Nothing
    /// shown turns these settings back off.
    /// </summary>
    private static void SetCustomerTextBoxLocked(TextBox textBox)
    {
        textBox.ReadOnly = true;
        textBox.BackColor = Color.FromArgb(248, 250, 252);
        textBox.TabStop = false;
    }

    /// <summary>
    /// Checks run top to bottom and stop at the first failure, with one warning per click. Customer
    /// fields are focused so the user can correct them. The machine checks focus nothing because
    /// those boxes are read-only.
    /// </summary>
    private bool ValidateLicenseRequest()
    {
        if (string.IsNullOrWhiteSpace(txtCompanyName.Text))
        {
            ShowValidationMessage(
                "Please enter the company name.",
                txtCompanyName);

            return false;
        }

        if (string.IsNullOrWhiteSpace(txtAddress.Text))
        {
            ShowValidationMessage(
                "Please enter the company address.",
                txtAddress);

            return false;
        }

        if (string.IsNullOrWhiteSpace(txtContactPerson.Text))
        {
            ShowValidationMessage(
                "Please enter the contact person name.",
                txtContactPerson);

            return false;
        }

        if (string.IsNullOrWhiteSpace(txtContactPhone.Text))
        {
            ShowValidationMessage(
                "Please enter the contact person phone number.",
                txtContactPhone);

            return false;
        }

        if (string.IsNullOrWhiteSpace(txtContactEmail.Text))
        {
            ShowValidationMessage(
                "Please enter the contact person e-mail address.",
                txtContactEmail);

            return false;
        }

        // Runs only after the blank check above, so IsValidEmail never receives an empty address.
        if (!IsValidEmail(txtContactEmail.Text))
        {
            ShowValidationMessage(
                "Please enter a valid e-mail address.",
                txtContactEmail);

            return false;
        }

        if (numAgentCount.Value < 1)
        {
            MessageBox.Show(
                "The number of agents must be at least 1.",
                "License Request",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            numAgentCount.Focus();

            return false;
        }

        if (string.IsNullOrWhiteSpace(txtMachineName.Text))
        {
            MessageBox.Show(
                "The machine name could not be detected. License request cannot be generated.",
                "License Request",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return false;
        }

        if (string.IsNullOrWhiteSpace(txtMachineSerial.Text))
        {
            MessageBox.Show(
                "The machine serial number could not be detected. License request cannot be generated.",
                "License Request",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return false;
        }

        if (string.IsNullOrWhiteSpace(txtHddSerial.Text))
        {
            MessageBox.Show(
                "The HDD serial number could not be detected. License request cannot be generated.",
                "License Request",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return false;
        }

        return true;
    }

    private static bool IsValidEmail(string email)
    {
        try
        {
            var address = new System.Net.Mail.MailAddress(email.Trim());
            return string.Equals(
                address.Address,
                email.Trim(),
                StringComparison.OrdinalIgnoreCase);
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Shared by the customer-field checks: shows a warning, then moves focus to the field to
    /// correct.
    /// </summary>
    private static void ShowValidationMessage(string message, Control control)
    {
        MessageBox.Show(
            message,
            "License Request",
            MessageBoxButtons.OK,
            MessageBoxIcon.Warning);

        control.Focus();
    }

    /// <summary>
    /// Trims the name, then replaces each character listed by Path.GetInvalidFileNameChars with an
    /// underscore. If the result is blank, "Customer" is used, which gives
    /// GalroZo_LicenseRequest_Customer.json.
    /// </summary>
    private static string CreateSafeFileName(string value)
    {
        var safeValue = value.Trim();

        foreach (var invalidCharacter in Path.GetInvalidFileNameChars())
        {
            safeValue = safeValue.Replace(invalidCharacter, '_');
        }

        if (string.IsNullOrWhiteSpace(safeValue))
        {
            safeValue = "Customer";
        }

        return safeValue;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// The main table's two rows of 55% and 45% hold a top table with the customer and machine
    /// cards and a bottom table with the request and activation cards. BeginInit and EndInit let
    /// the spinner take its Minimum, Maximum and Value together. Layout is suspended until every
    /// control has been added.
    /// </summary>
    private void InitializeComponent()
    {
        lblTitle = new Label();
        lblDescription = new Label();
        tlpMain = new TableLayoutPanel();
        tlpTop = new TableLayoutPanel();
        tlpBottom = new TableLayoutPanel();
        pnlCustomerDetails = new Panel();
        lblCustomerSection = new Label();
        lblCompanyName = new Label();
        txtCompanyName = new TextBox();
        lblAddress = new Label();
        txtAddress = new TextBox();
        lblContactPerson = new Label();
        txtContactPerson = new TextBox();
        lblContactPhone = new Label();
        txtContactPhone = new TextBox();
        lblContactEmail = new Label();
        txtContactEmail = new TextBox();
        pnlMachineDetails = new Panel();
        lblMachineSection = new Label();
        lblMachineName = new Label();
        txtMachineName = new TextBox();
        lblMachineMake = new Label();
        txtMachineMake = new TextBox();
        lblMachineModel = new Label();
        txtMachineModel = new TextBox();
        lblMachineSerial = new Label();
        txtMachineSerial = new TextBox();
        lblMachineOs = new Label();
        txtMachineOs = new TextBox();
        lblHddSerial = new Label();
        txtHddSerial = new TextBox();
        pnlLicenseRequest = new Panel();
        lblLicenseRequestSection = new Label();
        lblRequestHelp = new Label();
        lblAgentCount = new Label();
        numAgentCount = new NumericUpDown();
        btnGenerateRequest = new Button();
        pnlLicenseActivation = new Panel();
        lblLicenseActivationSection = new Label();
        lblLicenseActivationInfo = new Label();
        lblLicenseStatus = new Label();
        lblLicenseNoCaption = new Label();
        lblLicenseNoValue = new Label();
        lblValidFromCaption = new Label();
        lblValidFromValue = new Label();
        lblValidUntilCaption = new Label();
        lblValidUntilValue = new Label();
        lblLicensedAgentsCaption = new Label();
        lblLicensedAgentsValue = new Label();
        txtLicenseFile = new TextBox();
        btnBrowseLicense = new Button();
        btnUpdateLicense = new Button();

        ((ISupportInitialize)numAgentCount).BeginInit();
        SuspendLayout();

        lblTitle.AutoSize = true;
        lblTitle.Font = new Font("Poppins", 15F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
        lblTitle.Location = new Point(18, 12);
        lblTitle.Text = "License Management";

        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 8.5F);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(20, 46);
        lblDescription.Text =
            "Generate a license request and activate the license received from Ixdenex.";

        tlpMain.Anchor =
            AnchorStyles.Top | AnchorStyles.Bottom |
            AnchorStyles.Left | AnchorStyles.Right;
        tlpMain.BackColor = Color.Transparent;
        tlpMain.ColumnCount = 1;
        tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tlpMain.RowCount = 2;
        tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 55F));
        tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 45F));
        tlpMain.Location = new Point(14, 76);
        tlpMain.Margin = Padding.Empty;
        tlpMain.Padding = Padding.Empty;
        tlpMain.Size = new Size(922, 466);

        tlpTop.Dock = DockStyle.Fill;
        tlpTop.ColumnCount = 2;
        tlpTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        tlpTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        tlpTop.RowCount = 1;
        tlpTop.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tlpTop.Padding = new Padding(0, 0, 0, 5);

        tlpBottom.Dock = DockStyle.Fill;
        tlpBottom.ColumnCount = 2;
        tlpBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        tlpBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        tlpBottom.RowCount = 1;
        tlpBottom.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tlpBottom.Padding = new Padding(0, 5, 0, 0);

        ConfigureCardPanel(pnlCustomerDetails);
        pnlCustomerDetails.Margin = new Padding(0, 0, 5, 0);
        pnlCustomerDetails.Controls.Add(lblCustomerSection);
        pnlCustomerDetails.Controls.Add(lblCompanyName);
        pnlCustomerDetails.Controls.Add(txtCompanyName);
        pnlCustomerDetails.Controls.Add(lblAddress);
        pnlCustomerDetails.Controls.Add(txtAddress);
        pnlCustomerDetails.Controls.Add(lblContactPerson);
        pnlCustomerDetails.Controls.Add(txtContactPerson);
        pnlCustomerDetails.Controls.Add(lblContactPhone);
        pnlCustomerDetails.Controls.Add(txtContactPhone);
        pnlCustomerDetails.Controls.Add(lblContactEmail);
        pnlCustomerDetails.Controls.Add(txtContactEmail);

        ConfigureSectionTitle(lblCustomerSection, "Customer Details");
        lblCustomerSection.Location = new Point(20, 15);

        ConfigureFieldLabel(lblCompanyName, "Company Name", 20, 58);
        ConfigureTextBox(txtCompanyName, 150, 53);
        ConfigureResponsiveField(txtCompanyName);

        ConfigureFieldLabel(lblAddress, "Address", 20, 94);
        ConfigureTextBox(txtAddress, 150, 89);
        ConfigureResponsiveField(txtAddress);
        txtAddress.Multiline = true;
        txtAddress.Height = 42;

        ConfigureFieldLabel(lblContactPerson, "Contact Person", 20, 142);
        ConfigureTextBox(txtContactPerson, 150, 137);
        ConfigureResponsiveField(txtContactPerson);

        ConfigureFieldLabel(lblContactPhone, "Phone", 20, 178);
        ConfigureTextBox(txtContactPhone, 150, 173);
        ConfigureResponsiveField(txtContactPhone);

        ConfigureFieldLabel(lblContactEmail, "E-Mail", 20, 214);
        ConfigureTextBox(txtContactEmail, 150, 209);
        ConfigureResponsiveField(txtContactEmail);

        ConfigureCardPanel(pnlMachineDetails);
        pnlMachineDetails.Margin = new Padding(5, 0, 0, 0);
        pnlMachineDetails.Controls.Add(lblMachineSection);
        pnlMachineDetails.Controls.Add(lblMachineName);
        pnlMachineDetails.Controls.Add(txtMachineName);
        pnlMachineDetails.Controls.Add(lblMachineMake);
        pnlMachineDetails.Controls.Add(txtMachineMake);
        pnlMachineDetails.Controls.Add(lblMachineModel);
        pnlMachineDetails.Controls.Add(txtMachineModel);
        pnlMachineDetails.Controls.Add(lblMachineSerial);
        pnlMachineDetails.Controls.Add(txtMachineSerial);
        pnlMachineDetails.Controls.Add(lblMachineOs);
        pnlMachineDetails.Controls.Add(txtMachineOs);
        pnlMachineDetails.Controls.Add(lblHddSerial);
        pnlMachineDetails.Controls.Add(txtHddSerial);

        ConfigureSectionTitle(lblMachineSection, "Machine Details");
        lblMachineSection.Location = new Point(20, 15);

        ConfigureFieldLabel(lblMachineName, "Machine Name", 20, 58);
        ConfigureTextBox(txtMachineName, 150, 53);
        ConfigureResponsiveField(txtMachineName);
        ConfigureReadOnlyTextBox(txtMachineName);

        ConfigureFieldLabel(lblMachineMake, "Machine Make", 20, 94);
        ConfigureTextBox(txtMachineMake, 150, 89);
        ConfigureResponsiveField(txtMachineMake);
        ConfigureReadOnlyTextBox(txtMachineMake);

        ConfigureFieldLabel(lblMachineModel, "Model No.", 20, 130);
        ConfigureTextBox(txtMachineModel, 150, 125);
        ConfigureResponsiveField(txtMachineModel);
        ConfigureReadOnlyTextBox(txtMachineModel);

        ConfigureFieldLabel(lblMachineSerial, "Serial No.", 20, 166);
        ConfigureTextBox(txtMachineSerial, 150, 161);
        ConfigureResponsiveField(txtMachineSerial);
        ConfigureReadOnlyTextBox(txtMachineSerial);

        ConfigureFieldLabel(lblMachineOs, "Operating System", 20, 202);
        ConfigureTextBox(txtMachineOs, 150, 197);
        ConfigureResponsiveField(txtMachineOs);
        ConfigureReadOnlyTextBox(txtMachineOs);

        ConfigureFieldLabel(lblHddSerial, "HDD Serial No.", 20, 238);
        ConfigureTextBox(txtHddSerial, 150, 233);
        ConfigureResponsiveField(txtHddSerial);
        ConfigureReadOnlyTextBox(txtHddSerial);

        ConfigureCardPanel(pnlLicenseRequest);
        pnlLicenseRequest.Margin = new Padding(0, 0, 5, 0);
        pnlLicenseRequest.Controls.Add(lblLicenseRequestSection);
        pnlLicenseRequest.Controls.Add(lblRequestHelp);
        pnlLicenseRequest.Controls.Add(lblAgentCount);
        pnlLicenseRequest.Controls.Add(numAgentCount);
        pnlLicenseRequest.Controls.Add(btnGenerateRequest);

        ConfigureSectionTitle(lblLicenseRequestSection, "License Request");
        lblLicenseRequestSection.Location = new Point(20, 15);

        lblRequestHelp.AutoSize = false;
        lblRequestHelp.Font = new Font("Poppins", 8F);
        lblRequestHelp.ForeColor = Color.FromArgb(100, 116, 139);
        lblRequestHelp.Location = new Point(20, 45);
        lblRequestHelp.Anchor =
            AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        lblRequestHelp.Size = new Size(410, 24);
        lblRequestHelp.Text =
            "Specify the number of agents to be covered by this license.";

        ConfigureFieldLabel(lblAgentCount, "No. of Agents", 20, 88);

        numAgentCount.Font = new Font("Poppins", 9F);
        numAgentCount.Location = new Point(150, 82);
        numAgentCount.Minimum = 1;
        numAgentCount.Maximum = 10000;
        numAgentCount.Value = 1;
        numAgentCount.Size = new Size(120, 28);

        ConfigurePrimaryButton(btnGenerateRequest);
        btnGenerateRequest.Location = new Point(150, 126);
        btnGenerateRequest.Size = new Size(205, 36);
        btnGenerateRequest.Text = "Generate License Request";

        ConfigureCardPanel(pnlLicenseActivation);
        pnlLicenseActivation.Margin = new Padding(5, 0, 0, 0);
        pnlLicenseActivation.Padding = new Padding(20, 14, 20, 14);

        var tlpActivation = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 1,
            RowCount = 6
        };
        tlpActivation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tlpActivation.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
        tlpActivation.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
        tlpActivation.RowStyles.Add(new RowStyle(SizeType.Absolute, 38F));
        tlpActivation.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
        tlpActivation.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
        tlpActivation.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

        ConfigureSectionTitle(lblLicenseActivationSection, "License Status");
        lblLicenseActivationSection.Dock = DockStyle.Fill;
        lblLicenseActivationSection.TextAlign = ContentAlignment.MiddleLeft;

        lblLicenseStatus.Dock = DockStyle.Fill;
        lblLicenseStatus.AutoSize = false;
        lblLicenseStatus.Font = new Font("Poppins", 9F, FontStyle.Bold);
        lblLicenseStatus.ForeColor = Color.FromArgb(100, 116, 139);
        lblLicenseStatus.Text = "● Not Licensed";
        lblLicenseStatus.TextAlign = ContentAlignment.MiddleLeft;

        lblLicenseActivationInfo.Dock = DockStyle.Fill;
        lblLicenseActivationInfo.AutoSize = false;
        lblLicenseActivationInfo.Font = new Font("Poppins", 7.8F);
        lblLicenseActivationInfo.ForeColor = Color.FromArgb(100, 116, 139);
        lblLicenseActivationInfo.Text =
            "Generate a request first, then browse the license received from Ixdenex.";
        lblLicenseActivationInfo.TextAlign = ContentAlignment.TopLeft;

        var tlpLicenseNo = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 2,
            RowCount = 1
        };
        tlpLicenseNo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
        tlpLicenseNo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

        ConfigureFieldLabelForLayout(lblLicenseNoCaption, "License No.");
        ConfigureValueLabel(lblLicenseNoValue);
        lblLicenseNoValue.Dock = DockStyle.Fill;
        lblLicenseNoValue.TextAlign = ContentAlignment.MiddleLeft;
        lblLicenseNoValue.Text = "-";

        tlpLicenseNo.Controls.Add(lblLicenseNoCaption, 0, 0);
        tlpLicenseNo.Controls.Add(lblLicenseNoValue, 1, 0);

        var tlpValidity = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0),
            Padding = new Padding(0),
            ColumnCount = 6,
            RowCount = 1
        };
        tlpValidity.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        tlpValidity.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95F));
        tlpValidity.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        tlpValidity.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95F));
        tlpValidity.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 105F));
        tlpValidity.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

        ConfigureFieldLabelForLayout(lblValidFromCaption, "Valid From");
        ConfigureValueLabel(lblValidFromValue);
        lblValidFromValue.Dock = DockStyle.Fill;
        lblValidFromValue.TextAlign = ContentAlignment.MiddleLeft;
        lblValidFromValue.Text = "-";

        ConfigureFieldLabelForLayout(lblValidUntilCaption, "Valid Until");
        ConfigureValueLabel(lblValidUntilValue);
        lblValidUntilValue.Dock = DockStyle.Fill;
        lblValidUntilValue.TextAlign = ContentAlignment.MiddleLeft;
        lblValidUntilValue.Text = "-";

        ConfigureFieldLabelForLayout(lblLicensedAgentsCaption, "Licensed Agents");
        ConfigureValueLabel(lblLicensedAgentsValue);
        lblLicensedAgentsValue.Dock = DockStyle.Fill;
        lblLicensedAgentsValue.TextAlign = ContentAlignment.MiddleLeft;
        lblLicensedAgentsValue.Text = "-";

        tlpValidity.Controls.Add(lblValidFromCaption, 0, 0);
        tlpValidity.Controls.Add(lblValidFromValue, 1, 0);
        tlpValidity.Controls.Add(lblValidUntilCaption, 2, 0);
        tlpValidity.Controls.Add(lblValidUntilValue, 3, 0);
        tlpValidity.Controls.Add(lblLicensedAgentsCaption, 4, 0);
        tlpValidity.Controls.Add(lblLicensedAgentsValue, 5, 0);

        var tlpLicenseFile = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.Transparent,
            Margin = new Padding(0, 6, 0, 0),
            Padding = new Padding(0),
            ColumnCount = 3,
            RowCount = 1
        };
        tlpLicenseFile.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tlpLicenseFile.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 92F));
        tlpLicenseFile.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 98F));

        txtLicenseFile.Dock = DockStyle.Fill;
        txtLicenseFile.Font = new Font("Poppins", 8F);
        txtLicenseFile.ReadOnly = true;
        txtLicenseFile.BackColor = Color.FromArgb(248, 250, 252);
        txtLicenseFile.BorderStyle = BorderStyle.FixedSingle;
        txtLicenseFile.Margin = new Padding(0, 2, 8, 2);

        ConfigureSecondaryButton(btnBrowseLicense);
        btnBrowseLicense.Dock = DockStyle.Fill;
        btnBrowseLicense.Margin = new Padding(0, 0, 8, 0);
        btnBrowseLicense.Text = "Browse";
        btnBrowseLicense.Enabled = false;

        ConfigureDisabledPrimaryButton(btnUpdateLicense);
        btnUpdateLicense.Dock = DockStyle.Fill;
        btnUpdateLicense.Margin = new Padding(0);
        btnUpdateLicense.Text = "Update";
        btnUpdateLicense.Enabled = false;

        tlpLicenseFile.Controls.Add(txtLicenseFile, 0, 0);
        tlpLicenseFile.Controls.Add(btnBrowseLicense, 1, 0);
        tlpLicenseFile.Controls.Add(btnUpdateLicense, 2, 0);

        tlpActivation.Controls.Add(lblLicenseActivationSection, 0, 0);
        tlpActivation.Controls.Add(lblLicenseStatus, 0, 1);
        tlpActivation.Controls.Add(lblLicenseActivationInfo, 0, 2);
        tlpActivation.Controls.Add(tlpLicenseNo, 0, 3);
        tlpActivation.Controls.Add(tlpValidity, 0, 4);
        tlpActivation.Controls.Add(tlpLicenseFile, 0, 5);

        pnlLicenseActivation.Controls.Add(tlpActivation);

        tlpTop.Controls.Add(pnlCustomerDetails, 0, 0);
        tlpTop.Controls.Add(pnlMachineDetails, 1, 0);

        tlpBottom.Controls.Add(pnlLicenseRequest, 0, 0);
        tlpBottom.Controls.Add(pnlLicenseActivation, 1, 0);

        tlpMain.Controls.Add(tlpTop, 0, 0);
        tlpMain.Controls.Add(tlpBottom, 0, 1);

        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(246, 248, 251);
        Controls.Add(lblTitle);
        Controls.Add(lblDescription);
        Controls.Add(tlpMain);
        Font = new Font("Poppins", 9F);
        MinimumSize = new Size(760, 520);
        Name = "UcLicenseManagement";
        Size = new Size(950, 560);

        ((ISupportInitialize)numAgentCount).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Cards fill their table cell, so they resize with the form.
    /// </summary>
    private static void ConfigureCardPanel(Panel panel)
    {
        panel.BackColor = Color.White;
        panel.BorderStyle = BorderStyle.FixedSingle;
        panel.Dock = DockStyle.Fill;
    }

    private static void ConfigureSectionTitle(Label label, string text)
    {
        label.AutoSize = true;
        label.Font = new Font("Poppins", 10F, FontStyle.Bold);
        label.ForeColor = Color.FromArgb(15, 23, 42);
        label.Text = text;
    }

    /// <summary>
    /// Positions a label absolutely inside a card. Text boxes sit at the same left offset of 150, a
    /// few pixels higher.
    /// </summary>
    private static void ConfigureFieldLabel(Label label, string text, int left, int top)
    {
        label.AutoSize = true;
        label.Font = new Font("Poppins", 8.3F);
        label.ForeColor = Color.FromArgb(71, 85, 105);
        label.Location = new Point(left, top);
        label.Text = text;
    }

    /// <summary>
    /// Docked variant for labels placed in table cells instead of fixed positions.
    /// </summary>
    private static void ConfigureFieldLabelForLayout(Label label, string text)
    {
        label.Dock = DockStyle.Fill;
        label.AutoSize = false;
        label.Font = new Font("Poppins", 8.1F);
        label.ForeColor = Color.FromArgb(71, 85, 105);
        label.Text = text;
        label.TextAlign = ContentAlignment.MiddleLeft;
    }

    /// <summary>
    /// Every card text box starts 280 pixels wide. ConfigureResponsiveField then lets it stretch.
    /// </summary>
    private static void ConfigureTextBox(TextBox textBox, int left, int top)
    {
        textBox.Font = new Font("Poppins", 8.5F);
        textBox.Location = new Point(left, top);
        textBox.Size = new Size(280, 27);
        textBox.BorderStyle = BorderStyle.FixedSingle;
        textBox.BackColor = Color.White;
    }

    /// <summary>
    /// Anchoring to both left and right makes the box widen and narrow with its card.
    /// </summary>
    private static void ConfigureResponsiveField(TextBox textBox)
    {
        textBox.Anchor =
            AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    }

    /// <summary>
    /// Used for every machine field, so those values are shown but never typed in.
    /// </summary>
    private static void ConfigureReadOnlyTextBox(TextBox textBox)
    {
        textBox.ReadOnly = true;
        textBox.BackColor = Color.FromArgb(248, 250, 252);
        textBox.ForeColor = Color.FromArgb(30, 41, 59);
        textBox.TabStop = false;
    }

    private static void ConfigureValueLabel(Label label)
    {
        label.AutoSize = false;
        label.Font = new Font("Poppins", 8.3F, FontStyle.Bold);
        label.ForeColor = Color.FromArgb(30, 41, 59);
    }

    /// <summary>
    /// SetNewRequestState reapplies these colours by hand to Generate after it has been greyed.
    /// </summary>
    private static void ConfigurePrimaryButton(Button button)
    {
        button.BackColor = Color.FromArgb(13, 110, 253);
        button.ForeColor = Color.White;
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderSize = 0;
        button.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
        button.Cursor = Cursors.Hand;
        button.UseVisualStyleBackColor = false;
    }

    private static void ConfigureSecondaryButton(Button button)
    {
        button.BackColor = Color.White;
        button.ForeColor = Color.FromArgb(30, 41, 59);
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        button.FlatAppearance.BorderSize = 1;
        button.Font = new Font("Poppins", 8.2F);
        button.Cursor = Cursors.Hand;
        button.UseVisualStyleBackColor = false;
    }

    /// <summary>
    /// Only the look is set here. Enabled is set separately by each caller.
    /// </summary>
    private static void ConfigureDisabledPrimaryButton(Button button)
    {
        button.BackColor = Color.FromArgb(226, 232, 240);
        button.ForeColor = Color.FromArgb(100, 116, 139);
        button.FlatStyle = FlatStyle.Flat;
        button.FlatAppearance.BorderSize = 0;
        button.Font = new Font("Poppins", 8.2F, FontStyle.Bold);
        button.Cursor = Cursors.Default;
        button.UseVisualStyleBackColor = false;
    }

    /// <summary>
    /// JSON shape of request files. GenerateLicenseRequestFile writes it and
    /// LoadExistingLicenseRequest reads it, using default System.Text.Json options. JSON property
    /// names therefore match these names case-sensitively.
    /// </summary>
    private sealed class LicenseRequestData
    {
        public string Product { get; set; } = string.Empty;
        public Guid RequestId { get; set; }
        public DateTime RequestedOnUtc { get; set; }

        public string CompanyName { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        public string ContactPersonName { get; set; } = string.Empty;
        public string ContactPersonPhone { get; set; } = string.Empty;
        public string ContactPersonEmail { get; set; } = string.Empty;

        public string MachineName { get; set; } = string.Empty;
        public string MachineMake { get; set; } = string.Empty;
        public string MachineModel { get; set; } = string.Empty;
        public string MachineSerialNumber { get; set; } = string.Empty;
        public string MachineOS { get; set; } = string.Empty;
        public string HddSerialNumber { get; set; } = string.Empty;

        /// <summary>
        /// Compared exactly with the license's NumberOfAgents, not with the clamped spinner value.
        /// </summary>
        public int NumberOfAgents { get; set; }
    }

    /// <summary>
    /// Shape of an issued license file. Properties absent from the JSON keep their defaults, which
    /// the validation treats as missing for LicenseNo, RequestId and both dates. No check reads
    /// GeneratedOnUtc.
    /// </summary>
    private sealed class LicenseData
    {
        public string Product { get; set; } = string.Empty;
        public Guid RequestId { get; set; }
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

    /// <summary>
    /// Lives under the machine-wide CommonApplicationData folder, so the request and license belong
    /// to the machine rather than to one user.
    /// </summary>
    private static readonly string LicenseDataFolder =
        Path.Combine(
            Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData),
            "GalroZo",
            "Licensing");

    /// <summary>
    /// Written when a request is generated, and read at start-up to restore the locked state.
    /// </summary>
    private static readonly string LocalRequestFilePath =
        Path.Combine(
            LicenseDataFolder,
            "license-request.json");

    /// <summary>
    /// Destination of the copy made by Update. Any previous license there is overwritten.
    /// </summary>
    private static readonly string LocalLicenseFilePath =
        Path.Combine(
            LicenseDataFolder,
            "license.json");
}
