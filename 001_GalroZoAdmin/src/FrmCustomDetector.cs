/*
 * Lets an administrator create or edit a custom detector: a name, category, risk level, enabled
 * flag and a regular expression that is either typed in directly or built from a fixed prefix, a
 * character type and a length. The parameterless constructor fills the dropdowns, wires the
 * handlers and starts in Simple setup. The Guid constructor runs it first, switches the captions
 * to edit mode and hooks Load, so the stored detector is fetched through DetectorCatalogClient and
 * written into the controls. While that load runs, _loadingExistingDetector makes the change
 * handlers do nothing. Save validates the input, compiles the pattern, sends a
 * CreateCustomDetectorRequest as a create or an update, and closes with OK.
 */
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using GalroZo.Admin.Services;
using GalroZo.Shared.Models;

namespace GalroZo.Admin;

public partial class FrmCustomDetector : Form
{
    /// <summary>
    /// Created in the constructor and disposed in OnFormClosed; the catalog client is built on top
    /// of it, so every request depends on it staying open until the form closes.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly DetectorCatalogClient _detectorCatalogClient;

    /// <summary>
    /// Set only by the Guid constructor and null for a new detector. Together with _isEditMode it
    /// decides whether Load fetches a detector and whether Save updates or creates.
    /// </summary>
    private readonly Guid? _detectorCatalogId;
    private readonly bool _isEditMode;

    /// <summary>
    /// True only while LoadExistingDetectorAsync fills the controls. The change handlers and
    /// ResetTestResult check it and return early, so values set by code do not regenerate the
    /// pattern or copy the sample into the test box.
    /// </summary>
    private bool _loadingExistingDetector;

    /// <summary>
    /// Match timeout given to every Regex built by TryCreateRegex. A pattern that backtracks
    /// heavily then throws RegexMatchTimeoutException after 2 seconds instead of blocking the UI
    /// thread.
    /// </summary>
    private const int RegexTimeoutSeconds = 2;

    public FrmCustomDetector()
    {
        InitializeComponent();

        _httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        _detectorCatalogClient = new DetectorCatalogClient(_httpClient);

        // The dropdowns are filled before the events are wired, so their initial selections run no
        // handlers. ConfigureInitialState then calls ApplyDefinitionMode and GenerateSimplePattern
        // directly. With no prefix, Numbers only and the default length of 6, the pattern box
        // starts as (?<![A-Za-z0-9])[0-9]{6}(?![A-Za-z0-9]).
        LoadDropdownValues();
        WireEvents();
        ConfigureInitialState();

        // Enter presses Save and Escape presses Cancel. Both buttons have Click handlers, so the
        // keyboard takes the same path as a mouse click.
        AcceptButton = btnSave;
        CancelButton = btnCancel;
    }

    public FrmCustomDetector(Guid detectorCatalogId)
        : this()
    {
        // An empty Guid is rejected before any edit-mode state is set. The parameterless
        // constructor has already run by this point.
        if (detectorCatalogId == Guid.Empty)
        {
            throw new ArgumentException(
                "Detector ID is required.",
                nameof(detectorCatalogId));
        }

        _detectorCatalogId = detectorCatalogId;
        _isEditMode = true;

        Text = "Edit Custom Detector";

        lblTitle.Text = "Edit Custom Detector";
        lblDescription.Text = "Update this organization-specific detector and its identification pattern.";

        btnSave.Text = "Save Changes";

        // Load is hooked only in this constructor, so a form for a new detector never calls the
        // server before saving. Waiting for Load also means the error paths can close a form that
        // is already being shown.
        Load += FrmCustomDetector_Load;
    }

    /// <summary>
    /// Handlers fall into three groups. The two radio buttons share DefinitionModeChanged, so one
    /// switch raises it twice, once for the button being unchecked and once for the one being
    /// checked. The prefix, character type and length regenerate the pattern. The sample and regex
    /// boxes only reset the test label.
    /// </summary>
    private void WireEvents()
    {
        btnSave.Click += btnSave_Click;
        btnCancel.Click += btnCancel_Click;
        btnTestPattern.Click += btnTestPattern_Click;

        rbSimpleSetup.CheckedChanged += DefinitionModeChanged;
        rbAdvancedRegex.CheckedChanged += DefinitionModeChanged;

        txtPrefix.TextChanged += SimpleDefinitionChanged;
        cmbCharacterType.SelectedIndexChanged += SimpleDefinitionChanged;
        nudIdentifierLength.ValueChanged += SimpleDefinitionChanged;

        txtSampleIdentifier.TextChanged += txtSampleIdentifier_TextChanged;
        txtRegexPattern.TextChanged += txtRegexPattern_TextChanged;
    }

    private void ConfigureInitialState()
    {
        rbSimpleSetup.Checked = true;

        // Acts only if no character type is selected yet. LoadDropdownValues normally selects
        // index 0, which is Numbers only.
        if (cmbCharacterType.Items.Count > 0 &&
            cmbCharacterType.SelectedIndex < 0)
        {
            cmbCharacterType.SelectedIndex = 0;
        }

        ResetTestResult();
        ApplyDefinitionMode();
        GenerateSimplePattern();
    }

    private async void FrmCustomDetector_Load(object? sender, EventArgs e)
    {
        // Checks both the mode flag and the id, because the fetch needs the id value.
        if (!_isEditMode || !_detectorCatalogId.HasValue)
        {
            return;
        }

        await LoadExistingDetectorAsync(_detectorCatalogId.Value);
    }

    private void LoadDropdownValues()
    {
        cmbCategory.Items.Clear();

        // These fixed strings are sent to the server as-is. When editing, SelectComboValue matches
        // stored values against them ignoring case.
        cmbCategory.Items.AddRange(
        [
            "Business Identifier",
            "Contact",
            "Financial Identifier",
            "Government Identifier",
            "Health Identifier",
            "Patient Identifier",
            "Employee Identifier",
            "Organization Specific"
        ]);

        cmbRisk.Items.Clear();

        cmbRisk.Items.AddRange(
        [
            "Low",
            "Medium",
            "High"
        ]);

        // New detectors default to Organization Specific, High risk and enabled.
        cmbCategory.SelectedItem = "Organization Specific";
        cmbRisk.SelectedItem = "High";
        chkEnabled.Checked = true;

        if (cmbCharacterType.Items.Count > 0)
        {
            cmbCharacterType.SelectedIndex = 0;
        }
    }

    private async Task LoadExistingDetectorAsync(Guid detectorCatalogId)
    {
        try
        {
            // The flag is raised before any control changes and SetBusyState disables every input,
            // so the user cannot edit fields while they are being overwritten.
            _loadingExistingDetector = true;
            SetBusyState(true);

            var existingDetector =
                await _detectorCatalogClient.GetCustomForEditAsync(
                    "http://localhost:7001",
                    detectorCatalogId);

            txtDetectorName.Text = existingDetector.DetectorName;
            SelectComboValue(cmbCategory, existingDetector.Category);
            SelectComboValue(cmbRisk, existingDetector.RiskLevel);
            chkEnabled.Checked = existingDetector.IsEnabled;

            // Only "Simple", after trimming and ignoring case, selects Simple setup. A null value
            // or any other text, such as "Custom", is treated as Advanced.
            var definitionMode = existingDetector.DefinitionMode?.Trim() ?? "Advanced";

            if (definitionMode.Equals(
                "Simple",
                StringComparison.OrdinalIgnoreCase))
            {
                // The radio change runs no handler code here because the flag is set;
                // ApplyDefinitionMode in the finally block shows the matching panel.
                rbSimpleSetup.Checked = true;

                txtSampleIdentifier.Text = existingDetector.SampleIdentifier ?? "";
                txtPrefix.Text = existingDetector.FixedPrefix ?? "";

                SelectComboValue(
                    cmbCharacterType,
                    existingDetector.CharacterType);

                // The stored length is applied only inside the NumericUpDown range: Minimum is 1
                // and Maximum keeps its default of 100. A stored 0 or 150 leaves the current
                // value, normally 6, in place, because assigning an out-of-range Value would
                // throw.
                if (existingDetector.IdentifierLength >= nudIdentifierLength.Minimum &&
                    existingDetector.IdentifierLength <= nudIdentifierLength.Maximum)
                {
                    nudIdentifierLength.Value =
                        existingDetector.IdentifierLength;
                }

                // Called explicitly because SimpleDefinitionChanged is suppressed during the load.
                // A non-blank stored pattern then replaces the generated one, so the box shows the
                // pattern the server holds.
                GenerateSimplePattern();

                if (!string.IsNullOrWhiteSpace(existingDetector.RegexPattern))
                {
                    txtRegexPattern.Text = existingDetector.RegexPattern;
                }

                // The test box is seeded with the stored sample, so pressing Test at once checks
                // the stored pattern against it.
                txtTestValue.Text = existingDetector.SampleIdentifier ?? "";
            }
            else
            {
                rbAdvancedRegex.Checked = true;

                txtRegexPattern.Text = existingDetector.RegexPattern;

                // The simple-setup fields are reset so they hold nothing from a detector stored in
                // Advanced mode.
                txtSampleIdentifier.Clear();
                txtPrefix.Clear();

                if (cmbCharacterType.Items.Count > 0)
                {
                    cmbCharacterType.SelectedIndex = 0;
                }

                txtTestValue.Clear();
            }

            ResetTestResult();
        }
        catch (ArgumentException ex)
        {
            // Argument and invalid-operation errors show their own message as a warning.
            // Connection, timeout and other errors show an error with a fixed lead-in. Every path
            // sets Cancel and closes, so a failed load never reports OK to the caller.
            MessageBox.Show(
                ex.Message,
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            DialogResult = DialogResult.Cancel;
            Close();
        }
        catch (InvalidOperationException ex)
        {
            MessageBox.Show(
                ex.Message,
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            DialogResult = DialogResult.Cancel;
            Close();
        }
        catch (HttpRequestException ex)
        {
            MessageBox.Show(
                $"Unable to connect to GalroZo Server.\r\n\r\n{ex.Message}",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            DialogResult = DialogResult.Cancel;
            Close();
        }
        catch (TaskCanceledException)
        {
            MessageBox.Show(
                "The request timed out.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            DialogResult = DialogResult.Cancel;
            Close();
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                $"Unable to load the custom detector.\r\n\r\n{ex.Message}",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            DialogResult = DialogResult.Cancel;
            Close();
        }
        finally
        {
            // The flag is cleared first so later user edits are handled. Close in a catch block
            // may already have disposed the form, so controls are touched only if it still exists.
            _loadingExistingDetector = false;

            if (!IsDisposed)
            {
                SetBusyState(false);
                ApplyDefinitionMode();
            }
        }
    }

    /// <summary>
    /// A blank value leaves the selection unchanged. Otherwise the first item whose text equals the
    /// value, ignoring case, is selected, so "high" selects "High". With no match the selection
    /// stays unchanged.
    /// </summary>
    private static void SelectComboValue(
        ComboBox comboBox,
        string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return;
        }

        for (var index = 0; index < comboBox.Items.Count; index++)
        {
            var item = comboBox.Items[index]?.ToString() ?? string.Empty;

            if (item.Equals(
                    value,
                    StringComparison.OrdinalIgnoreCase))
            {
                comboBox.SelectedIndex = index;
                return;
            }
        }
    }

    private void DefinitionModeChanged(object? sender, EventArgs e)
    {
        if (_loadingExistingDetector)
        {
            return;
        }

        ApplyDefinitionMode();

        // Switching to Simple rebuilds the pattern and overwrites any regex typed by hand.
        // Switching to Advanced keeps the current pattern in the box as a starting point.
        if (rbSimpleSetup.Checked)
        {
            GenerateSimplePattern();
        }

        ResetTestResult();
    }

    /// <summary>
    /// Both panels are docked to fill the same host. Only the chosen one is made visible, and
    /// BringToFront also puts it on top.
    /// </summary>
    private void ApplyDefinitionMode()
    {
        var simpleSelected = rbSimpleSetup.Checked;

        pnlSimpleSetup.Visible = simpleSelected;
        pnlAdvancedRegex.Visible = !simpleSelected;

        if (simpleSelected)
        {
            pnlSimpleSetup.BringToFront();
        }
        else
        {
            pnlAdvancedRegex.BringToFront();
        }
    }

    private void SimpleDefinitionChanged(object? sender, EventArgs e)
    {
        if (_loadingExistingDetector)
        {
            return;
        }

        // Ignored in Advanced mode, so editing the hidden simple fields never overwrites a
        // hand-written regex.
        if (!rbSimpleSetup.Checked)
        {
            return;
        }

        GenerateSimplePattern();
        ResetTestResult();
    }

    private void txtSampleIdentifier_TextChanged(object? sender, EventArgs e)
    {
        if (_loadingExistingDetector)
        {
            return;
        }

        // The sample is copied only while the test box is blank, so a value the user typed for
        // testing is not replaced.
        if (rbSimpleSetup.Checked &&
            string.IsNullOrWhiteSpace(txtTestValue.Text))
        {
            txtTestValue.Text = txtSampleIdentifier.Text;
        }

        ResetTestResult();
    }

    private void txtRegexPattern_TextChanged(object? sender, EventArgs e)
    {
        if (_loadingExistingDetector)
        {
            return;
        }

        ResetTestResult();
    }

    private void GenerateSimplePattern()
    {
        if (!rbSimpleSetup.Checked)
        {
            return;
        }

        // The prefix is trimmed and escaped so characters such as "." or "(" match literally:
        // "A.B" becomes "A\.B".
        var fixedPrefix = Regex.Escape(txtPrefix.Text.Trim());

        var identifierLength =
            Convert.ToInt32(nudIdentifierLength.Value);

        var characterPattern =
            GetCharacterPattern();

        // Reached when no character type is selected. The box is cleared, and Save then reports
        // that the pattern could not be generated.
        if (string.IsNullOrWhiteSpace(characterPattern))
        {
            txtRegexPattern.Clear();
            return;
        }

        var countPattern =
            "{" + identifierLength.ToString() + "}";

        var identifierPattern =
            fixedPrefix +
            characterPattern +
            countPattern;

        // Example: prefix "EMP-", Numbers only, length 6 gives
        // (?<![A-Za-z0-9])EMP-[0-9]{6}(?![A-Za-z0-9]). The lookarounds stop a match inside a
        // longer run of letters or digits, so "XEMP-123456" and "EMP-1234567" do not match.
        txtRegexPattern.Text =
            "(?<![A-Za-z0-9])" +
            identifierPattern +
            "(?![A-Za-z0-9])";
    }

    private string GetCharacterPattern()
    {
        var selectedCharacterType =
            cmbCharacterType.SelectedItem?.ToString() ?? string.Empty;

        // The cases must equal the item texts set in InitializeComponent exactly. Any other text
        // gives an empty string.
        return selectedCharacterType switch
        {
            "Numbers only" => "[0-9]",
            "Letters only" => "[A-Za-z]",
            "Letters and numbers" => "[A-Za-z0-9]",
            _ => string.Empty
        };
    }
    /// <summary>
    /// Checks run in a fixed order: name, category, simple-setup fields, a non-blank pattern, a
    /// pattern that compiles, a sample that matches it in full, then risk. The first failure shows
    /// a message, focuses the control where possible and returns without any request.
    /// </summary>
    private async void btnSave_Click(object? sender, EventArgs e)
    {
        var detectorName = txtDetectorName.Text.Trim();
        var category = cmbCategory.SelectedItem?.ToString() ?? string.Empty;
        var risk = cmbRisk.SelectedItem?.ToString() ?? string.Empty;

        if (string.IsNullOrWhiteSpace(detectorName))
        {
            MessageBox.Show(
                "Please enter a detector name.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            txtDetectorName.Focus();
            return;
        }

        if (string.IsNullOrWhiteSpace(category))
        {
            MessageBox.Show(
                "Please select a category.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            cmbCategory.Focus();
            return;
        }

        if (rbSimpleSetup.Checked)
        {
            if (!ValidateSimpleSetup())
            {
                return;
            }

            // The pattern is rebuilt just before it is read, so the saved pattern always reflects
            // the current prefix, character type and length.
            GenerateSimplePattern();
        }

        var regexPattern = txtRegexPattern.Text.Trim();

        if (string.IsNullOrWhiteSpace(regexPattern))
        {
            MessageBox.Show(
                rbSimpleSetup.Checked
                    ? "The detector pattern could not be generated. Please check the identifier definition."
                    : "Please enter a regular expression pattern.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return;
        }

        if (!TryCreateRegex(regexPattern, out var regex, out var regexError))
        {
            MessageBox.Show(
                $"The detector pattern is not a valid regular expression.\r\n\r\n{regexError}",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            if (rbAdvancedRegex.Checked)
            {
                txtRegexPattern.Focus();
            }

            return;
        }

        if (rbSimpleSetup.Checked)
        {
            var sampleIdentifier = txtSampleIdentifier.Text.Trim();

            // The whole sample must match. With the EMP- pattern of length 6, "EMP-123456" passes,
            // while "EMP-12345" and "EMP-123456A" fail.
            if (regex is null || !IsFullValueMatch(regex, sampleIdentifier))
            {
                MessageBox.Show(
                    "The sample identifier does not match the definition.\r\n\r\nCheck the fixed prefix, character type and length.",
                    "Custom Detector",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                txtSampleIdentifier.Focus();
                return;
            }
        }

        if (string.IsNullOrWhiteSpace(risk))
        {
            MessageBox.Show(
                "Please select a risk level.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            cmbRisk.Focus();
            return;
        }

        // In Advanced mode the simple-setup fields are sent as empty strings and length 0.
        // DefinitionMode tells the edit-time load which branch to take.
        var request = new CreateCustomDetectorRequest
        {
            DetectorName = detectorName,
            Category = category,
            RegexPattern = regexPattern,
            RiskLevel = risk,
            IsEnabled = chkEnabled.Checked,
            DefinitionMode = rbSimpleSetup.Checked
                ? "Simple"
                : "Advanced",
            SampleIdentifier = rbSimpleSetup.Checked
                ? txtSampleIdentifier.Text.Trim()
                : "",
            FixedPrefix = rbSimpleSetup.Checked
                ? txtPrefix.Text.Trim()
                : "",
            CharacterType = rbSimpleSetup.Checked
                ? cmbCharacterType.SelectedItem?.ToString() ?? ""
                : "",
            IdentifierLength = rbSimpleSetup.Checked
                ? Convert.ToInt32(nudIdentifierLength.Value)
                : 0
        };

        try
        {
            SetBusyState(true);

            // Update needs the stored id; without edit mode the same request goes to create.
            if (_isEditMode && _detectorCatalogId.HasValue)
            {
                await _detectorCatalogClient.UpdateCustomAsync(
                    "http://localhost:7001",
                    _detectorCatalogId.Value,
                    request);

                MessageBox.Show(
                    "Custom detector updated successfully.",
                    "Custom Detector",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                await _detectorCatalogClient.CreateCustomAsync(
                    "http://localhost:7001",
                    request);

                MessageBox.Show(
                    "Custom detector created successfully.",
                    "Custom Detector",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            // OK is set only after the call returns. On any caught error the form stays open with
            // every entry intact, so the user can correct it and save again.
            DialogResult = DialogResult.OK;
            Close();
        }
        catch (ArgumentException ex)
        {
            MessageBox.Show(
                ex.Message,
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
        catch (InvalidOperationException ex)
        {
            MessageBox.Show(
                ex.Message,
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
        catch (HttpRequestException ex)
        {
            MessageBox.Show(
                $"Unable to connect to GalroZo Server.\r\n\r\n{ex.Message}",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        catch (TaskCanceledException)
        {
            MessageBox.Show(
                "The request timed out.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                _isEditMode
                    ? $"Unable to update the custom detector.\r\n\r\n{ex.Message}"
                    : $"Unable to create the custom detector.\r\n\r\n{ex.Message}",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            // The form is re-enabled only if Close has not already disposed it.
            if (!IsDisposed)
            {
                SetBusyState(false);
            }
        }
    }

    private bool ValidateSimpleSetup()
    {
        // A blank prefix is allowed and yields a pattern made only of the character class and
        // count. The length needs no check here, because the NumericUpDown keeps it within its
        // range.
        if (string.IsNullOrWhiteSpace(txtSampleIdentifier.Text))
        {
            MessageBox.Show(
                "Please enter a sample identifier.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            txtSampleIdentifier.Focus();
            return false;
        }

        if (cmbCharacterType.SelectedIndex < 0)
        {
            MessageBox.Show(
                "Please select the characters used after the prefix.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            cmbCharacterType.Focus();
            return false;
        }

        return true;
    }

    private void btnTestPattern_Click(object? sender, EventArgs e)
    {
        // Uses the same pattern build, compile and full-value rule as Save, so the result shown
        // here matches what Save's sample check would decide for the same value.
        if (rbSimpleSetup.Checked)
        {
            GenerateSimplePattern();
        }

        var regexPattern = txtRegexPattern.Text.Trim();
        var testValue = txtTestValue.Text.Trim();

        if (string.IsNullOrWhiteSpace(regexPattern))
        {
            MessageBox.Show(
                "There is no detector pattern to test.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return;
        }

        if (string.IsNullOrWhiteSpace(testValue))
        {
            MessageBox.Show(
                "Please enter a value to test.",
                "Custom Detector",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            txtTestValue.Focus();
            return;
        }

        // A compile error is shown in red in the label rather than in a dialog.
        if (!TryCreateRegex(regexPattern, out var regex, out var regexError))
        {
            lblTestResult.Text = $"Invalid pattern: {regexError}";
            lblTestResult.ForeColor = Color.FromArgb(185, 28, 28);
            return;
        }

        try
        {
            if (regex is not null && IsFullValueMatch(regex, testValue))
            {
                lblTestResult.Text = "Match successful. This value will be detected.";
                lblTestResult.ForeColor = Color.FromArgb(21, 128, 61);
            }
            else
            {
                lblTestResult.Text = "No match. Check the identifier definition.";
                lblTestResult.ForeColor = Color.FromArgb(185, 28, 28);
            }
        }
        catch (RegexMatchTimeoutException)
        {
            lblTestResult.Text = "Pattern test timed out. Please simplify the regular expression.";
            lblTestResult.ForeColor = Color.FromArgb(185, 28, 28);
        }
    }

    private static bool TryCreateRegex(
        string pattern,
        out Regex? regex,
        out string? error)
    {
        regex = null;
        error = null;

        try
        {
            // IgnoreCase also applies to the prefix, so "emp-123456" matches a pattern built from
            // "EMP-". Multiline only changes ^ and $, which generated patterns do not use. Invalid
            // syntax throws ArgumentException, which becomes false plus its message.
            regex = new Regex(
                pattern,
                RegexOptions.IgnoreCase | RegexOptions.Multiline,
                TimeSpan.FromSeconds(RegexTimeoutSeconds));

            return true;
        }
        catch (ArgumentException ex)
        {
            error = ex.Message;
            return false;
        }
    }

    private static bool IsFullValueMatch(Regex regex, string value)
    {
        // Only the first match is examined. It must start at index 0 and cover the whole value:
        // for "EMP-123456 x" the match has length 10 against a value length of 12, and for "ID
        // EMP-123456" it starts at 3, so both return false.
        var match = regex.Match(value);

        return match.Success &&
               match.Index == 0 &&
               match.Length == value.Length;
    }

    private void ResetTestResult()
    {
        // Suppressed during a load. Otherwise it restores the hint text and grey colour that
        // InitializeComponent set.
        if (_loadingExistingDetector)
        {
            return;
        }

        lblTestResult.Text = "Enter a value and click Test.";
        lblTestResult.ForeColor = Color.FromArgb(100, 116, 139);
    }

    private void SetBusyState(bool busy)
    {
        // Every input and both footer buttons are disabled while a request runs, so a second save
        // or a cancel cannot start mid-request.
        Cursor = busy
            ? Cursors.WaitCursor
            : Cursors.Default;

        txtDetectorName.Enabled = !busy;
        cmbCategory.Enabled = !busy;

        rbSimpleSetup.Enabled = !busy;
        rbAdvancedRegex.Enabled = !busy;

        txtSampleIdentifier.Enabled = !busy;
        txtPrefix.Enabled = !busy;
        cmbCharacterType.Enabled = !busy;
        nudIdentifierLength.Enabled = !busy;

        txtRegexPattern.Enabled = !busy;
        txtTestValue.Enabled = !busy;
        btnTestPattern.Enabled = !busy;

        cmbRisk.Enabled = !busy;
        chkEnabled.Enabled = !busy;

        btnSave.Enabled = !busy;
        btnCancel.Enabled = !busy;
    }

    private void btnCancel_Click(object? sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        // The client is released when the form closes, whether by Save, Cancel or a failed load.
        _httpClient.Dispose();
        base.OnFormClosed(e);
    }
}
