/*
 * Shows the detector catalog, fetched from a local server, in a filterable and sortable grid, lets
 * the user switch a detector's enabled flag in place, and shows the selected row's fields in a
 * details panel. LoadDetectorsAsync fetches the full list into _allDetectors, rebuilds the combo
 * box choices and calls ApplyFilters. ApplyFilters is the one path that filters, sorts, rebinds
 * the grid and clears the details, and every filter change, header click and clear action goes
 * through it. Ticking an Enabled checkbox commits the edit at once, sends the new state to the
 * server and restores the old value if the call fails. Two flags stop the control's own cell
 * writes from being handled as user toggles.
 */
using System.ComponentModel;
using System.Data;

using GalroZo.Admin.Services;
using GalroZo.Shared.Models;

namespace GalroZo.Admin.Controls;

/// <summary>
/// Displays and controls the shared detector catalog.
///
/// Detectors can be enabled or disabled from the grid. Built-in detectors
/// cannot be edited here; custom detectors can be edited.
/// </summary>
public partial class UcDetectors : UserControl
{
    /// <summary>
    /// One HttpClient per control instance, shared with the catalog client for both the list fetch
    /// and the enable/disable calls.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly DetectorCatalogClient _detectorCatalogClient;

    /// <summary>
    /// Unfiltered result of the last load. Filtering and sorting always start from this list, so
    /// changing a filter never needs another server call.
    /// </summary>
    private List<DetectorCatalogItem> _allDetectors = new();

    /// <summary>
    /// True while ApplyFilters rebinds the grid and writes the computed Detection and Type cells.
    /// Those writes raise CellValueChanged, and this flag makes the handler ignore them.
    /// </summary>
    private bool _bindingGrid;
    /// <summary>
    /// True while an enable/disable request is running. It also covers RestoreEnabledState, whose
    /// write to the checkbox cell would otherwise start a second request.
    /// </summary>
    private bool _updatingEnabledState;

    /// <summary>
    /// Holds the property-style key, not the column name. ApplySort and UpdateSortGlyph both switch
    /// on this same set of strings, so a new sortable column must be added to both and to the
    /// header-click mapping.
    /// </summary>
    private string _sortColumn = "DetectorName";
    private bool _sortAscending = true;

    public UcDetectors()
    {
        // The controls are created in InitializeComponent, so every event hookup below must come
        // after this call.
        InitializeComponent();

        _httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        _detectorCatalogClient = new DetectorCatalogClient(_httpClient);

        // The first fetch runs on Load rather than in the constructor, so the await happens once
        // the control is attached to its parent.
        Load += UcDetectors_Load;

        btnRefresh.Click += btnRefresh_Click;
        btnAddCustomDetector.Click += btnAddCustomDetector_Click;

        txtSearch.TextChanged += FilterChanged;
        cmbCategoryFilter.SelectedIndexChanged += FilterChanged;
        cmbRiskFilter.SelectedIndexChanged += FilterChanged;
        cmbTypeFilter.SelectedIndexChanged += FilterChanged;
        btnClearFilters.Click += btnClearFilters_Click;

        dgvDetectors.SelectionChanged += dgvDetectors_SelectionChanged;
        dgvDetectors.CurrentCellDirtyStateChanged += dgvDetectors_CurrentCellDirtyStateChanged;
        dgvDetectors.CellValueChanged += dgvDetectors_CellValueChanged;
        dgvDetectors.ColumnHeaderMouseClick += dgvDetectors_ColumnHeaderMouseClick;

        btnEditDetector.Click += btnEditDetector_Click;
    }

    private async void UcDetectors_Load(object? sender, EventArgs e)
    {
        await LoadDetectorsAsync();
    }

    private async void btnRefresh_Click(object? sender, EventArgs e)
    {
        await LoadDetectorsAsync();
    }

    private async void btnAddCustomDetector_Click(object? sender, EventArgs e)
    {
        // After any OK result the whole catalog is reloaded rather than the new item being
        // inserted, so filters, sort and combo choices are rebuilt together.
        using var form = new FrmCustomDetector();
        var result = form.ShowDialog(this);

        if (result == DialogResult.OK)
        {
            await LoadDetectorsAsync();
        }
    }

    private async void btnEditDetector_Click(object? sender, EventArgs e)
    {
        var detector = GetSelectedDetector();

        if (detector is null)
        {
            return;
        }

        // The Edit button is already hidden for built-in detectors. This check also stops the
        // dialog from opening if the handler is reached another way.
        if (detector.IsBuiltIn)
        {
            return;
        }

        using var form = new FrmCustomDetector(detector.DetectorCatalogId);
        var result = form.ShowDialog(this);

        if (result == DialogResult.OK)
        {
            await LoadDetectorsAsync();
        }
    }

    private async Task LoadDetectorsAsync()
    {
        try
        {
            // Disabling Refresh while the request runs stops a second overlapping load from
            // replacing _allDetectors partway through.
            btnRefresh.Enabled = false;

            dgvDetectors.Cursor = Cursors.WaitCursor;

            // A null response is turned into an empty list on the next line, so later LINQ over
            // _allDetectors never sees null.
            var catalog = await _detectorCatalogClient.GetAllAsync("http://localhost:7001");

            _allDetectors = catalog ?? new List<DetectorCatalogItem>();

            // The combo boxes are rebuilt first so that ApplyFilters reads selections that match
            // the new data.
            ConfigureFilterValues();
            ApplyFilters();
            ClearDetectorDetails();
        }
        catch (HttpRequestException ex)
        {
            // Every failure branch leaves the same state: an empty cached list, an unbound grid
            // and a cleared details panel. The combo choices from the previous load are kept.
            _allDetectors.Clear();
            dgvDetectors.DataSource = null;
            ClearDetectorDetails();

            MessageBox.Show(
                "Unable to load detectors from GalroZo Server.\r\n\r\n" +
                "Check that the Server service is running.\r\n\r\n" +
                ex.Message,
                "Detectors",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        catch (TaskCanceledException)
        {
            // HttpClient reports its 30 second timeout as TaskCanceledException, and this branch
            // gives that case its own message.
            _allDetectors.Clear();
            dgvDetectors.DataSource = null;
            ClearDetectorDetails();

            MessageBox.Show(
                "The detector request timed out.",
                "Detectors",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        catch (Exception ex)
        {
            _allDetectors.Clear();
            dgvDetectors.DataSource = null;
            ClearDetectorDetails();

            MessageBox.Show(
                "Unable to load detectors.\r\n\r\n" +
                ex.Message,
                "Detectors",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            dgvDetectors.Cursor = Cursors.Default;
            btnRefresh.Enabled = true;
        }
    }

    private void ConfigureFilterValues()
    {
        // Captures the current choices by text so they can be selected again after the lists are
        // rebuilt. If nothing is selected yet, as on the first load, the "All" entries are used.
        var previousCategory = cmbCategoryFilter.SelectedItem?.ToString() ?? "All Categories";
        var previousRisk = cmbRiskFilter.SelectedItem?.ToString() ?? "All Risk Levels";
        var previousType = cmbTypeFilter.SelectedItem?.ToString() ?? "All Types";

        // Unhooked while the items are cleared and refilled. Each selection change would otherwise
        // run ApplyFilters on half-built lists. LoadDetectorsAsync calls ApplyFilters once
        // afterwards.
        cmbCategoryFilter.SelectedIndexChanged -= FilterChanged;
        cmbRiskFilter.SelectedIndexChanged -= FilterChanged;
        cmbTypeFilter.SelectedIndexChanged -= FilterChanged;

        cmbCategoryFilter.Items.Clear();
        cmbCategoryFilter.Items.Add("All Categories");

        // Categories are deduplicated without regard to case and blanks are dropped. With "PII",
        // "pii" and "" the list gets one "PII" entry, or whichever spelling comes first.
        foreach (var category in _allDetectors
                     .Where(detector => !string.IsNullOrWhiteSpace(detector.Category))
                     .Select(detector => detector.Category)
                     .Distinct(StringComparer.OrdinalIgnoreCase)
                     .OrderBy(category => category))
        {
            cmbCategoryFilter.Items.Add(category);
        }

        cmbRiskFilter.Items.Clear();
        cmbRiskFilter.Items.Add("All Risk Levels");
        // Risk and type choices are fixed rather than taken from the data. ApplyFilters compares
        // these exact texts, so a renamed entry must be renamed there too.
        cmbRiskFilter.Items.Add("High");
        cmbRiskFilter.Items.Add("Medium");
        cmbRiskFilter.Items.Add("Low");

        cmbTypeFilter.Items.Clear();
        cmbTypeFilter.Items.Add("All Types");
        cmbTypeFilter.Items.Add("Built-in");
        cmbTypeFilter.Items.Add("Custom");

        SelectComboItem(cmbCategoryFilter, previousCategory, "All Categories");
        SelectComboItem(cmbRiskFilter, previousRisk, "All Risk Levels");
        SelectComboItem(cmbTypeFilter, previousType, "All Types");

        cmbCategoryFilter.SelectedIndexChanged += FilterChanged;
        cmbRiskFilter.SelectedIndexChanged += FilterChanged;
        cmbTypeFilter.SelectedIndexChanged += FilterChanged;
    }

    /// <summary>
    /// Tries the requested text first, then the default, then index 0. For example, if the
    /// previously chosen category no longer exists after a reload, "All Categories" at index 0 is
    /// selected. An empty combo box is left with no selection.
    /// </summary>
    private static void SelectComboItem(
        ComboBox comboBox,
        string requestedValue,
        string defaultValue)
    {
        for (var i = 0; i < comboBox.Items.Count; i++)
        {
            var text = comboBox.Items[i]?.ToString() ?? string.Empty;

            if (text.Equals(requestedValue, StringComparison.OrdinalIgnoreCase))
            {
                comboBox.SelectedIndex = i;
                return;
            }
        }

        for (var i = 0; i < comboBox.Items.Count; i++)
        {
            var text = comboBox.Items[i]?.ToString() ?? string.Empty;

            if (text.Equals(defaultValue, StringComparison.OrdinalIgnoreCase))
            {
                comboBox.SelectedIndex = i;
                return;
            }
        }

        if (comboBox.Items.Count > 0)
        {
            comboBox.SelectedIndex = 0;
        }
    }

    private void FilterChanged(object? sender, EventArgs e)
    {
        ApplyFilters();
    }

    private void btnClearFilters_Click(object? sender, EventArgs e)
    {
        // Clearing the text and resetting each combo box raises its own change event, so
        // ApplyFilters can run several times here before the final explicit call.
        txtSearch.Clear();

        if (cmbCategoryFilter.Items.Count > 0)
        {
            cmbCategoryFilter.SelectedIndex = 0;
        }

        if (cmbRiskFilter.Items.Count > 0)
        {
            cmbRiskFilter.SelectedIndex = 0;
        }

        if (cmbTypeFilter.Items.Count > 0)
        {
            cmbTypeFilter.SelectedIndex = 0;
        }

        ApplyFilters();
    }

    private void ApplyFilters()
    {
        // The search text is trimmed, so input made only of spaces applies no text filter.
        var searchText = txtSearch.Text.Trim();
        var category = cmbCategoryFilter.SelectedItem?.ToString() ?? "All Categories";
        var risk = cmbRiskFilter.SelectedItem?.ToString() ?? "All Risk Levels";
        var type = cmbTypeFilter.SelectedItem?.ToString() ?? "All Types";

        // Each filter wraps the query in another Where, so a detector is shown only if it passes
        // all active filters. Nothing is evaluated until ToList below.
        IEnumerable<DetectorCatalogItem> query = _allDetectors;

        if (!string.IsNullOrWhiteSpace(searchText))
        {
            query = query.Where(detector =>
                ContainsText(detector.DetectorName, searchText) ||
                ContainsText(detector.DetectorCode, searchText) ||
                ContainsText(detector.Category, searchText) ||
                ContainsText(detector.DetectionMethod, searchText) ||
                ContainsText(detector.Description, searchText));
        }

        if (!category.Equals("All Categories", StringComparison.OrdinalIgnoreCase))
        {
            query = query.Where(detector =>
                string.Equals(detector.Category, category, StringComparison.OrdinalIgnoreCase));
        }

        if (!risk.Equals("All Risk Levels", StringComparison.OrdinalIgnoreCase))
        {
            // Compares the stored risk text directly, so a value such as "Critical" matches none
            // of the fixed choices and appears only under "All Risk Levels".
            query = query.Where(detector =>
                string.Equals(detector.DefaultRiskLevel, risk, StringComparison.OrdinalIgnoreCase));
        }

        // "All Types" matches neither branch and keeps both built-in and custom detectors.
        if (type.Equals("Built-in", StringComparison.OrdinalIgnoreCase))
        {
            query = query.Where(detector => detector.IsBuiltIn);
        }
        else if (type.Equals("Custom", StringComparison.OrdinalIgnoreCase))
        {
            query = query.Where(detector => !detector.IsBuiltIn);
        }

        var filtered = ApplySort(query).ToList();

        _bindingGrid = true;

        try
        {
            dgvDetectors.AutoGenerateColumns = false;
            // Setting DataSource to null first makes the grid rebind even when the new list has
            // the same contents.
            dgvDetectors.DataSource = null;
            dgvDetectors.DataSource = filtered;

            // Detection and Type have no DataPropertyName, so their cells are filled by hand after
            // each bind and must be filled again after every rebind.
            PopulateCalculatedColumns();
            UpdateSortGlyph();

            // Binding can select the first row by itself. Clearing the selection keeps the details
            // panel empty until the user picks a row.
            if (dgvDetectors.Rows.Count > 0)
            {
                dgvDetectors.ClearSelection();
            }
        }
        finally
        {
            _bindingGrid = false;
        }

        // Example: 1 gives "1 detector", while 0 or 5 give "0 detectors" and "5 detectors".
        lblResultCount.Text = filtered.Count == 1
            ? "1 detector"
            : filtered.Count + " detectors";

        ClearDetectorDetails();
    }

    private IEnumerable<DetectorCatalogItem> ApplySort(
        IEnumerable<DetectorCatalogItem> query)
    {
        // Keys are object-typed so one selector can return strings, ints or bools. Within a single
        // column all keys are of one type, so the default comparer can order them, with null
        // strings sorted first.
        Func<DetectorCatalogItem, object?> keySelector = _sortColumn switch
        {
            "Category" => detector => detector.Category,
            "DetectionMethod" => detector => GetFriendlyMethod(detector.DetectionMethod),
            "DefaultRiskLevel" => detector => GetRiskSortValue(detector.DefaultRiskLevel),
            "Type" => detector => detector.IsBuiltIn ? "Built-in" : "Custom",
            "IsEnabled" => detector => detector.IsEnabled,
            _ => detector => detector.DetectorName,
        };

        // The name tiebreak is always ascending, even when the main key is descending, so equal
        // keys keep a stable alphabetical order.
        return _sortAscending
            ? query.OrderBy(keySelector).ThenBy(detector => detector.DetectorName)
            : query.OrderByDescending(keySelector).ThenBy(detector => detector.DetectorName);
    }

    private void dgvDetectors_ColumnHeaderMouseClick(
        object? sender,
        DataGridViewCellMouseEventArgs e)
    {
        if (e.ColumnIndex < 0)
        {
            return;
        }

        // Maps the column's Name to the sort key. A header that is not in this table, and so maps
        // to null, is ignored.
        var propertyName = dgvDetectors.Columns[e.ColumnIndex].Name switch
        {
            "colDetectorName" => "DetectorName",
            "colCategory" => "Category",
            "colDetectionMethod" => "DetectionMethod",
            "colRiskLevel" => "DefaultRiskLevel",
            "colType" => "Type",
            "colEnabled" => "IsEnabled",
            _ => null
        };

        if (propertyName is null)
        {
            return;
        }

        // Clicking the active column again reverses the direction. Clicking a new column always
        // starts ascending. For example, Risk, Risk, Category gives ascending, descending, then
        // ascending by category.
        if (_sortColumn.Equals(propertyName, StringComparison.OrdinalIgnoreCase))
        {
            _sortAscending = !_sortAscending;
        }
        else
        {
            _sortColumn = propertyName;
            _sortAscending = true;
        }

        ApplyFilters();
    }

    private void UpdateSortGlyph()
    {
        // The columns use programmatic sort mode, so the grid draws no arrows by itself. All
        // arrows are cleared and only the active column's arrow is set again.
        foreach (DataGridViewColumn column in dgvDetectors.Columns)
        {
            column.HeaderCell.SortGlyphDirection = SortOrder.None;
        }

        DataGridViewColumn? activeColumn = _sortColumn switch
        {
            "DetectorName" => colDetectorName,
            "Category" => colCategory,
            "DetectionMethod" => colDetectionMethod,
            "DefaultRiskLevel" => colRiskLevel,
            "Type" => colType,
            "IsEnabled" => colEnabled,
            _ => null
        };

        if (activeColumn is not null)
        {
            activeColumn.HeaderCell.SortGlyphDirection =
                _sortAscending
                    ? SortOrder.Ascending
                    : SortOrder.Descending;
        }
    }

    private void PopulateCalculatedColumns()
    {
        foreach (DataGridViewRow row in dgvDetectors.Rows)
        {
            // Rows without a bound detector are skipped, so only data rows get computed text.
            if (row.DataBoundItem is not DetectorCatalogItem detector)
            {
                continue;
            }

            // Uses the same friendly label as ApplySort, so the Detection column's visible order
            // matches its sort order.
            row.Cells[colDetectionMethod.Index].Value =
                GetFriendlyMethod(detector.DetectionMethod);

            row.Cells[colType.Index].Value =
                detector.IsBuiltIn ? "Built-in" : "Custom";
        }
    }

    private static string GetFriendlyMethod(string detectionMethod)
    {
        // Null, empty and whitespace methods show as "-". Unknown method names are shown
        // unchanged.
        if (string.IsNullOrWhiteSpace(detectionMethod))
        {
            return "-";
        }

        return detectionMethod switch
        {
            "PatternOnly" => "Pattern",
            "PatternAndValidator" => "Pattern + Validation",
            _ => detectionMethod
        };
    }

    private static int GetRiskSortValue(string risk)
    {
        // Trims and upper-cases before matching, so " high" ranks 3. A null risk falls through to
        // 0.
        return risk?.Trim().ToUpperInvariant() switch
        {
            "HIGH" => 3,
            "MEDIUM" => 2,
            "LOW" => 1,
            _ => 0
        };
    }

    private static bool ContainsText(string value, string searchText)
    {
        // Null or blank fields never match, so a detector without a description can still match by
        // name or code.
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        return value.Contains(
            searchText,
            StringComparison.OrdinalIgnoreCase);
    }

    private void dgvDetectors_CurrentCellDirtyStateChanged(
        object? sender,
        EventArgs e)
    {
        if (dgvDetectors.CurrentCell is null)
        {
            return;
        }

        if (dgvDetectors.CurrentCell.ColumnIndex != colEnabled.Index)
        {
            return;
        }

        // A checkbox change normally stays uncommitted until the cell loses focus. Committing here
        // makes CellValueChanged fire on the click itself, so each toggle is sent at once.
        if (!dgvDetectors.IsCurrentCellDirty)
        {
            return;
        }

        dgvDetectors.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private async void dgvDetectors_CellValueChanged(
        object? sender,
        DataGridViewCellEventArgs e)
    {
        // Skips the control's own writes during rebinding and the revert write made while a
        // request is pending.
        if (_bindingGrid || _updatingEnabledState)
        {
            return;
        }

        if (e.RowIndex < 0)
        {
            return;
        }

        if (e.ColumnIndex != colEnabled.Index)
        {
            return;
        }

        var row = dgvDetectors.Rows[e.RowIndex];

        if (row.DataBoundItem is not DetectorCatalogItem detector)
        {
            return;
        }

        var newEnabledState =
            Convert.ToBoolean(row.Cells[colEnabled.Index].Value);

        // A checkbox click only flips the value, so the previous state is taken to be the opposite
        // of the new one.
        var oldEnabledState = !newEnabledState;

        try
        {
            _updatingEnabledState = true;

            // The grid is disabled until the request ends, so a second checkbox cannot be toggled
            // while the first update is still in flight.
            dgvDetectors.Enabled = false;
            Cursor = Cursors.WaitCursor;

            await _detectorCatalogClient.SetEnabledAsync(
                "http://localhost:7001",
                detector.DetectorCatalogId,
                newEnabledState);

            // The cached item is updated only after the server call returns, and the details panel
            // is redrawn for this detector whether or not its row is selected.
            detector.IsEnabled = newEnabledState;
            ShowDetectorDetails(detector);
        }
        catch (ArgumentException ex)
        {
            // Every failure branch restores the old value in both the item and the cell, and only
            // the message and icon differ. Argument and invalid-operation errors show their own
            // message text as a warning.
            RestoreEnabledState(row, detector, oldEnabledState);

            MessageBox.Show(
                ex.Message,
                "Detectors",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
        catch (InvalidOperationException ex)
        {
            RestoreEnabledState(row, detector, oldEnabledState);

            MessageBox.Show(
                ex.Message,
                "Detectors",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
        catch (HttpRequestException ex)
        {
            RestoreEnabledState(row, detector, oldEnabledState);

            MessageBox.Show(
                "Unable to update the detector status.\r\n\r\n" +
                ex.Message,
                "Detectors",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        catch (TaskCanceledException)
        {
            RestoreEnabledState(row, detector, oldEnabledState);

            MessageBox.Show(
                "The detector status update timed out.",
                "Detectors",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        catch (Exception ex)
        {
            RestoreEnabledState(row, detector, oldEnabledState);

            MessageBox.Show(
                "Unable to update the detector status.\r\n\r\n" +
                ex.Message,
                "Detectors",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
            dgvDetectors.Enabled = true;
            // Reset last, after any RestoreEnabledState call in a catch block, so the revert write
            // cannot itself start another update.
            _updatingEnabledState = false;
        }
    }

    private void RestoreEnabledState(
        DataGridViewRow row,
        DetectorCatalogItem detector,
        bool enabledState)
    {
        // Both the model and the cell are written, so the grid and the details panel show the same
        // restored state.
        detector.IsEnabled = enabledState;
        row.Cells[colEnabled.Index].Value = enabledState;
        ShowDetectorDetails(detector);
    }

    private void dgvDetectors_SelectionChanged(
        object? sender,
        EventArgs e)
    {
        var detector = GetSelectedDetector();

        if (detector is null)
        {
            // ClearSelection in ApplyFilters also lands here with no selection, which resets the
            // panel.
            ClearDetectorDetails();
            return;
        }

        ShowDetectorDetails(detector);
    }

    private DetectorCatalogItem? GetSelectedDetector()
    {
        // The grid uses full-row selection with MultiSelect off, so at most one row can be
        // selected and index 0 is that row.
        if (dgvDetectors.SelectedRows.Count == 0)
        {
            return null;
        }

        return dgvDetectors.SelectedRows[0]
            .DataBoundItem as DetectorCatalogItem;
    }

    private void ShowDetectorDetails(DetectorCatalogItem detector)
    {
        lblDetailsTitle.Text = DisplayValue(detector.DetectorName);

        // The hint line and the Edit button both depend on IsBuiltIn. The button is shown only for
        // custom detectors.
        lblDetailsHint.Text = detector.IsBuiltIn
            ? "Built-in detector supplied by GalroZo."
            : "Custom detector created by your organization.";

        lblDetailName.Text = DisplayValue(detector.DetectorCode);
        lblDetailCategory.Text = DisplayValue(detector.Category);
        lblDetailMethod.Text = GetFriendlyMethod(detector.DetectionMethod);
        lblDetailRisk.Text = DisplayValue(detector.DefaultRiskLevel);
        lblDetailType.Text = detector.IsBuiltIn ? "Built-in" : "Custom";

        lblDetailStatus.Text =
            detector.IsEnabled
                ? "Enabled"
                : "Disabled";

        // Green marks an enabled detector and grey a disabled one. ClearDetectorDetails resets the
        // colour to the default text colour.
        lblDetailStatus.ForeColor =
            detector.IsEnabled
                ? Color.FromArgb(22, 163, 74)
                : Color.FromArgb(100, 116, 139);

        btnEditDetector.Visible = !detector.IsBuiltIn;
    }

    private void ClearDetectorDetails()
    {
        lblDetailsTitle.Text = "Detector Details";
        lblDetailsHint.Text = "Select a detector to view details.";

        lblDetailName.Text = "-";
        lblDetailCategory.Text = "-";
        lblDetailMethod.Text = "-";
        lblDetailRisk.Text = "-";
        lblDetailType.Text = "-";
        lblDetailStatus.Text = "-";
        lblDetailStatus.ForeColor = Color.FromArgb(30, 41, 59);

        // Hidden so that Edit cannot be clicked with no row chosen.
        btnEditDetector.Visible = false;
    }

    private static string DisplayValue(string value)
    {
        // Null, empty and whitespace values all show as "-", the same placeholder the details
        // labels start with.
        return string.IsNullOrWhiteSpace(value)
            ? "-"
            : value;
    }
}
