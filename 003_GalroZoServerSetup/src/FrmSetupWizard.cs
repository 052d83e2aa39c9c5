namespace GalroZo.Server.Setup;

/// <summary>
/// Hosts the setup pages one at a time, in order, with Back, Next and Cancel. Next opens once the
/// shown page's own flag says its step is done; the pages have no change events, so a timer reads
/// the flags.
/// </summary>
public partial class FrmSetupWizard : Form
{
    private readonly UserControl?[] _pages = new UserControl?[8];
    private int _index;

    public FrmSetupWizard()
    {
        InitializeComponent();

        btnBack.Click += (_, _) => ShowPage(_index - 1);
        btnNext.Click += btnNext_Click;
        btnCancel.Click += (_, _) => Close();
        tmrPageState.Tick += (_, _) => UpdateButtons();
        Load += FrmSetupWizard_Load;

        ShowPage(0);
    }

    public UserControl CurrentPage => _pages[_index]!;

    /// <summary>
    /// Poppins cannot be fetched or registered everywhere (no network, no Windows font registry);
    /// the pages then keep the fallback font.
    /// </summary>
    private async void FrmSetupWizard_Load(object? sender, EventArgs e)
    {
        try
        {
            await FontInstallationService.EnsurePoppinsInstalledAsync();
        }
        catch
        {
        }
    }

    /// <summary>
    /// The create-database and initialize pages read serverinstallsettings.json when they are
    /// made, so they are made when first shown and made anew once the user goes back to the
    /// database configuration page.
    /// </summary>
    public void ShowPage(int index)
    {
        if (index == 3)
        {
            _pages[4]?.Dispose();
            _pages[5]?.Dispose();
            _pages[4] = null;
            _pages[5] = null;
        }

        _index = index;
        var page = _pages[index] ??= CreatePage(index);
        page.Dock = DockStyle.Fill;
        pnlContent.Controls.Clear();
        pnlContent.Controls.Add(page);
        UpdateButtons();
    }

    private static UserControl CreatePage(int index) => index switch
    {
        0 => new UcWelcomePage(),
        1 => new UcSystemPrerequisites(),
        2 => new UcSqlServerCheck(),
        3 => new UcDatabaseConfiguration(),
        4 => new UcCreateDatabase(),
        5 => new UcInitializeSystem(),
        6 => new UcServerConfiguration(),
        _ => new UcSetupComplete()
    };

    private void btnNext_Click(object? sender, EventArgs e)
    {
        if (CurrentPage is UcSqlServerCheck sqlServerCheck)
        {
            var databaseConfiguration = (UcDatabaseConfiguration)(_pages[3] ??= CreatePage(3));
            databaseConfiguration.SetSqlServerInstance(sqlServerCheck.SelectedSqlInstance);
        }

        ShowPage(_index + 1);
    }

    public bool IsCurrentPageDone() => CurrentPage switch
    {
        UcSystemPrerequisites page => page.AspNetCoreRuntimeAvailable,
        UcSqlServerCheck page => page.SqlServerAvailable,
        UcDatabaseConfiguration page => page.ConnectionSuccessful,
        UcCreateDatabase page => page.DatabaseReady,
        UcInitializeSystem page => page.InitializationCompleted,
        UcServerConfiguration page => page.ConfigurationSaved,
        UcSetupComplete => false,
        _ => true
    };

    private void UpdateButtons()
    {
        btnBack.Enabled = _index > 0;
        btnNext.Enabled = IsCurrentPageDone();
    }
}
