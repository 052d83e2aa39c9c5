namespace GalroZo.Admin;

partial class FrmCustomDetector
{
    private System.ComponentModel.IContainer components = null;

    private Panel pnlHeader;
    private Label lblTitle;
    private Label lblDescription;

    private Panel pnlBody;

    private Panel pnlBasicCard;
    private Label lblSectionBasic;
    private Label lblSectionBasicHint;
    private Label lblDetectorName;
    private TextBox txtDetectorName;
    private Label lblCategory;
    private ComboBox cmbCategory;

    private Panel pnlDefinitionCard;
    private Label lblSectionDefinition;
    private Label lblSectionDefinitionHint;

    private RadioButton rbSimpleSetup;
    private RadioButton rbAdvancedRegex;

    private Panel pnlDefinitionHost;

    private Panel pnlSimpleSetup;
    private Label lblSampleIdentifier;
    private TextBox txtSampleIdentifier;
    private Label lblSampleIdentifierHelp;
    private Label lblPrefix;
    private TextBox txtPrefix;
    private Label lblPrefixHelp;
    private Label lblCharacterType;
    private ComboBox cmbCharacterType;
    private Label lblLength;
    private NumericUpDown nudIdentifierLength;

    private Panel pnlAdvancedRegex;
    private Label lblPattern;
    private TextBox txtRegexPattern;
    private Label lblPatternHelp;

    private Panel pnlBottomCard;
    private Label lblSectionTest;
    private Label lblSectionTestHint;
    private Label lblTestValue;
    private TextBox txtTestValue;
    private Button btnTestPattern;
    private Label lblRisk;
    private ComboBox cmbRisk;
    private CheckBox chkEnabled;
    private Label lblTestResult;

    private Panel pnlFooter;
    private Button btnCancel;
    private Button btnSave;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        pnlHeader = new Panel();
        lblTitle = new Label();
        lblDescription = new Label();

        pnlBody = new Panel();

        pnlBasicCard = new Panel();
        lblSectionBasic = new Label();
        lblSectionBasicHint = new Label();
        lblDetectorName = new Label();
        txtDetectorName = new TextBox();
        lblCategory = new Label();
        cmbCategory = new ComboBox();

        pnlDefinitionCard = new Panel();
        lblSectionDefinition = new Label();
        lblSectionDefinitionHint = new Label();

        rbSimpleSetup = new RadioButton();
        rbAdvancedRegex = new RadioButton();

        pnlDefinitionHost = new Panel();

        pnlSimpleSetup = new Panel();
        lblSampleIdentifier = new Label();
        txtSampleIdentifier = new TextBox();
        lblSampleIdentifierHelp = new Label();
        lblPrefix = new Label();
        txtPrefix = new TextBox();
        lblPrefixHelp = new Label();
        lblCharacterType = new Label();
        cmbCharacterType = new ComboBox();
        lblLength = new Label();
        nudIdentifierLength = new NumericUpDown();

        pnlAdvancedRegex = new Panel();
        lblPattern = new Label();
        txtRegexPattern = new TextBox();
        lblPatternHelp = new Label();

        pnlBottomCard = new Panel();
        lblSectionTest = new Label();
        lblSectionTestHint = new Label();
        lblTestValue = new Label();
        txtTestValue = new TextBox();
        btnTestPattern = new Button();
        lblRisk = new Label();
        cmbRisk = new ComboBox();
        chkEnabled = new CheckBox();
        lblTestResult = new Label();

        btnSave = new Button();
        btnCancel = new Button();
        pnlFooter = new Panel();

        pnlHeader.SuspendLayout();
        pnlBody.SuspendLayout();
        pnlBasicCard.SuspendLayout();
        pnlDefinitionCard.SuspendLayout();
        pnlDefinitionHost.SuspendLayout();
        pnlSimpleSetup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)nudIdentifierLength)
            .BeginInit();
        pnlAdvancedRegex.SuspendLayout();
        pnlBottomCard.SuspendLayout();
        pnlFooter.SuspendLayout();
        SuspendLayout();

        pnlHeader.BackColor = Color.White;
        pnlHeader.Controls.Add(lblTitle);
        pnlHeader.Controls.Add(lblDescription);
        pnlHeader.Location = new Point(0, 0);
        pnlHeader.Name = "pnlHeader";
        pnlHeader.Size = new Size(925, 63);
        pnlHeader.TabIndex = 0;

        lblTitle.Font = new Font("Poppins", 15F, FontStyle.Bold);
        lblTitle.ForeColor = Color.FromArgb(15, 23, 42);
        lblTitle.Location = new Point(32, 7);
        lblTitle.Name = "lblTitle";
        lblTitle.Size = new Size(236, 27);
        lblTitle.TabIndex = 0;
        lblTitle.Text = "Add Custom Detector";

        lblDescription.AutoSize = true;
        lblDescription.Font = new Font("Poppins", 8.5F);
        lblDescription.ForeColor = Color.FromArgb(100, 116, 139);
        lblDescription.Location = new Point(34, 38);
        lblDescription.Name = "lblDescription";
        lblDescription.Size = new Size(378, 22);
        lblDescription.TabIndex = 1;
        lblDescription.Text = "Create a detector for information specific to your organization.";

        pnlBody.BackColor = Color.FromArgb(248, 250, 252);
        pnlBody.Controls.Add(pnlBasicCard);
        pnlBody.Controls.Add(pnlDefinitionCard);
        pnlBody.Controls.Add(pnlBottomCard);
        pnlBody.Location = new Point(0, 63);
        pnlBody.Name = "pnlBody";
        pnlBody.Size = new Size(925, 429);
        pnlBody.TabIndex = 1;

        pnlBasicCard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        pnlBasicCard.BackColor = Color.White;
        pnlBasicCard.BorderStyle = BorderStyle.FixedSingle;
        pnlBasicCard.Controls.Add(lblSectionBasic);
        pnlBasicCard.Controls.Add(lblSectionBasicHint);
        pnlBasicCard.Controls.Add(lblDetectorName);
        pnlBasicCard.Controls.Add(txtDetectorName);
        pnlBasicCard.Controls.Add(lblCategory);
        pnlBasicCard.Controls.Add(cmbCategory);
        pnlBasicCard.Location = new Point(28, 8);
        pnlBasicCard.Name = "pnlBasicCard";
        pnlBasicCard.Size = new Size(869, 80);
        pnlBasicCard.TabIndex = 0;

        lblSectionBasic.AutoSize = true;
        lblSectionBasic.Font = new Font("Poppins", 9.5F, FontStyle.Bold);
        lblSectionBasic.ForeColor = Color.FromArgb(15, 23, 42);
        lblSectionBasic.Location = new Point(20, 6);
        lblSectionBasic.Name = "lblSectionBasic";
        lblSectionBasic.Size = new Size(131, 23);
        lblSectionBasic.TabIndex = 0;
        lblSectionBasic.Text = "Basic Information";

        lblSectionBasicHint.AutoSize = true;
        lblSectionBasicHint.Font = new Font("Poppins", 7.3F);
        lblSectionBasicHint.ForeColor = Color.FromArgb(100, 116, 139);
        lblSectionBasicHint.Location = new Point(20, 24);
        lblSectionBasicHint.Name = "lblSectionBasicHint";
        lblSectionBasicHint.Size = new Size(287, 17);
        lblSectionBasicHint.TabIndex = 1;
        lblSectionBasicHint.Text = "Name the detector and select the information category.";

        lblDetectorName.AutoSize = true;
        lblDetectorName.Font = new Font("Poppins", 8F, FontStyle.Bold);
        lblDetectorName.ForeColor = Color.FromArgb(51, 65, 85);
        lblDetectorName.Location = new Point(20, 46);
        lblDetectorName.Name = "lblDetectorName";
        lblDetectorName.Size = new Size(94, 19);
        lblDetectorName.TabIndex = 2;
        lblDetectorName.Text = "Detector Name";

        txtDetectorName.BorderStyle = BorderStyle.FixedSingle;
        txtDetectorName.Font = new Font("Poppins", 8.5F);
        txtDetectorName.Location = new Point(130, 44);
        txtDetectorName.Name = "txtDetectorName";
        txtDetectorName.Size = new Size(310, 24);
        txtDetectorName.TabIndex = 3;

        lblCategory.AutoSize = true;
        lblCategory.Font = new Font("Poppins", 8F, FontStyle.Bold);
        lblCategory.ForeColor = Color.FromArgb(51, 65, 85);
        lblCategory.Location = new Point(470, 46);
        lblCategory.Name = "lblCategory";
        lblCategory.Size = new Size(61, 19);
        lblCategory.TabIndex = 4;
        lblCategory.Text = "Category";

        cmbCategory.DropDownHeight = 126;
        cmbCategory.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbCategory.Font = new Font("Poppins", 8.5F);
        cmbCategory.IntegralHeight = false;
        cmbCategory.Location = new Point(537, 46);
        cmbCategory.Name = "cmbCategory";
        cmbCategory.Size = new Size(292, 27);
        cmbCategory.TabIndex = 5;

        pnlDefinitionCard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        pnlDefinitionCard.BackColor = Color.White;
        pnlDefinitionCard.BorderStyle = BorderStyle.FixedSingle;
        pnlDefinitionCard.Controls.Add(lblSectionDefinition);
        pnlDefinitionCard.Controls.Add(lblSectionDefinitionHint);
        pnlDefinitionCard.Controls.Add(rbSimpleSetup);
        pnlDefinitionCard.Controls.Add(rbAdvancedRegex);
        pnlDefinitionCard.Controls.Add(pnlDefinitionHost);
        pnlDefinitionCard.Location = new Point(28, 93);
        pnlDefinitionCard.Name = "pnlDefinitionCard";
        pnlDefinitionCard.Size = new Size(869, 178);
        pnlDefinitionCard.TabIndex = 1;

        lblSectionDefinition.AutoSize = true;
        lblSectionDefinition.Font = new Font("Poppins", 9.5F, FontStyle.Bold);
        lblSectionDefinition.ForeColor = Color.FromArgb(15, 23, 42);
        lblSectionDefinition.Location = new Point(20, 4);
        lblSectionDefinition.Name = "lblSectionDefinition";
        lblSectionDefinition.Size = new Size(140, 23);
        lblSectionDefinition.TabIndex = 0;
        lblSectionDefinition.Text = "Identifier Definition";

        lblSectionDefinitionHint.AutoSize = true;
        lblSectionDefinitionHint.Font = new Font("Poppins", 7.3F);
        lblSectionDefinitionHint.ForeColor = Color.FromArgb(100, 116, 139);
        lblSectionDefinitionHint.Location = new Point(20, 27);
        lblSectionDefinitionHint.Name = "lblSectionDefinitionHint";
        lblSectionDefinitionHint.Size = new Size(419, 17);
        lblSectionDefinitionHint.TabIndex = 1;
        lblSectionDefinitionHint.Text = "Use Simple Setup for normal identifiers. Advanced Regex is available when needed.";

        rbSimpleSetup.AutoSize = true;
        rbSimpleSetup.Checked = true;
        rbSimpleSetup.Font = new Font("Poppins", 8.3F, FontStyle.Bold);
        rbSimpleSetup.ForeColor = Color.FromArgb(23, 105, 255);
        rbSimpleSetup.Location = new Point(20, 38);
        rbSimpleSetup.Name = "rbSimpleSetup";
        rbSimpleSetup.Size = new Size(109, 26);
        rbSimpleSetup.TabIndex = 2;
        rbSimpleSetup.TabStop = true;
        rbSimpleSetup.Text = "Simple Setup";
        rbSimpleSetup.UseVisualStyleBackColor = true;

        rbAdvancedRegex.AutoSize = true;
        rbAdvancedRegex.Font = new Font("Poppins", 8.3F);
        rbAdvancedRegex.ForeColor = Color.FromArgb(71, 85, 105);
        rbAdvancedRegex.Location = new Point(160, 38);
        rbAdvancedRegex.Name = "rbAdvancedRegex";
        rbAdvancedRegex.Size = new Size(127, 26);
        rbAdvancedRegex.TabIndex = 3;
        rbAdvancedRegex.Text = "Advanced Regex";
        rbAdvancedRegex.UseVisualStyleBackColor = true;

        pnlDefinitionHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        pnlDefinitionHost.BackColor = Color.FromArgb(248, 250, 252);
        pnlDefinitionHost.BorderStyle = BorderStyle.FixedSingle;
        pnlDefinitionHost.Controls.Add(pnlSimpleSetup);
        pnlDefinitionHost.Controls.Add(pnlAdvancedRegex);
        pnlDefinitionHost.Location = new Point(20, 70);
        pnlDefinitionHost.Name = "pnlDefinitionHost";
        pnlDefinitionHost.Size = new Size(831, 98);
        pnlDefinitionHost.TabIndex = 4;

        pnlSimpleSetup.BackColor = Color.FromArgb(248, 250, 252);
        pnlSimpleSetup.Controls.Add(lblSampleIdentifier);
        pnlSimpleSetup.Controls.Add(txtSampleIdentifier);
        pnlSimpleSetup.Controls.Add(lblSampleIdentifierHelp);
        pnlSimpleSetup.Controls.Add(lblPrefix);
        pnlSimpleSetup.Controls.Add(txtPrefix);
        pnlSimpleSetup.Controls.Add(lblPrefixHelp);
        pnlSimpleSetup.Controls.Add(lblCharacterType);
        pnlSimpleSetup.Controls.Add(cmbCharacterType);
        pnlSimpleSetup.Controls.Add(lblLength);
        pnlSimpleSetup.Controls.Add(nudIdentifierLength);
        pnlSimpleSetup.Dock = DockStyle.Fill;
        pnlSimpleSetup.Location = new Point(0, 0);
        pnlSimpleSetup.Name = "pnlSimpleSetup";
        pnlSimpleSetup.Size = new Size(829, 96);
        pnlSimpleSetup.TabIndex = 0;

        lblSampleIdentifier.AutoSize = true;
        lblSampleIdentifier.Font = new Font("Poppins", 7.8F, FontStyle.Bold);
        lblSampleIdentifier.ForeColor = Color.FromArgb(51, 65, 85);
        lblSampleIdentifier.Location = new Point(18, 14);
        lblSampleIdentifier.Name = "lblSampleIdentifier";
        lblSampleIdentifier.Size = new Size(104, 19);
        lblSampleIdentifier.TabIndex = 0;
        lblSampleIdentifier.Text = "Sample Identifier";

        txtSampleIdentifier.BorderStyle = BorderStyle.FixedSingle;
        txtSampleIdentifier.Font = new Font("Poppins", 8.5F);
        txtSampleIdentifier.Location = new Point(135, 10);
        txtSampleIdentifier.Name = "txtSampleIdentifier";
        txtSampleIdentifier.Size = new Size(275, 24);
        txtSampleIdentifier.TabIndex = 1;

        lblSampleIdentifierHelp.AutoSize = true;
        lblSampleIdentifierHelp.Font = new Font("Poppins", 6.8F);
        lblSampleIdentifierHelp.ForeColor = Color.FromArgb(100, 116, 139);
        lblSampleIdentifierHelp.Location = new Point(135, 40);
        lblSampleIdentifierHelp.Name = "lblSampleIdentifierHelp";
        lblSampleIdentifierHelp.Size = new Size(114, 17);
        lblSampleIdentifierHelp.TabIndex = 2;
        lblSampleIdentifierHelp.Text = "Example: EMP-123456";

        lblPrefix.AutoSize = true;
        lblPrefix.Font = new Font("Poppins", 7.8F, FontStyle.Bold);
        lblPrefix.ForeColor = Color.FromArgb(51, 65, 85);
        lblPrefix.Location = new Point(440, 14);
        lblPrefix.Name = "lblPrefix";
        lblPrefix.Size = new Size(72, 19);
        lblPrefix.TabIndex = 3;
        lblPrefix.Text = "Fixed Prefix";

        txtPrefix.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        txtPrefix.BorderStyle = BorderStyle.FixedSingle;
        txtPrefix.Font = new Font("Poppins", 8.5F);
        txtPrefix.Location = new Point(530, 10);
        txtPrefix.Name = "txtPrefix";
        txtPrefix.Size = new Size(280, 24);
        txtPrefix.TabIndex = 4;

        lblPrefixHelp.AutoSize = true;
        lblPrefixHelp.Font = new Font("Poppins", 6.8F);
        lblPrefixHelp.ForeColor = Color.FromArgb(100, 116, 139);
        lblPrefixHelp.Location = new Point(530, 40);
        lblPrefixHelp.Name = "lblPrefixHelp";
        lblPrefixHelp.Size = new Size(111, 17);
        lblPrefixHelp.TabIndex = 5;
        lblPrefixHelp.Text = "Example prefix: EMP-";

        lblCharacterType.AutoSize = true;
        lblCharacterType.Font = new Font("Poppins", 7.8F, FontStyle.Bold);
        lblCharacterType.ForeColor = Color.FromArgb(51, 65, 85);
        lblCharacterType.Location = new Point(18, 68);
        lblCharacterType.Name = "lblCharacterType";
        lblCharacterType.Size = new Size(72, 19);
        lblCharacterType.TabIndex = 6;
        lblCharacterType.Text = "Characters";

        cmbCharacterType.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbCharacterType.FlatStyle = FlatStyle.Flat;
        cmbCharacterType.Font = new Font("Poppins", 8.5F);
        cmbCharacterType.Items.AddRange(new object[]
        {
            "Numbers only",
            "Letters only",
            "Letters and numbers"
        });
        cmbCharacterType.Location = new Point(135, 63);
        cmbCharacterType.Name = "cmbCharacterType";
        cmbCharacterType.Size = new Size(275, 27);
        cmbCharacterType.TabIndex = 7;

        lblLength.AutoSize = true;
        lblLength.Font = new Font("Poppins", 7.8F, FontStyle.Bold);
        lblLength.ForeColor = Color.FromArgb(51, 65, 85);
        lblLength.Location = new Point(440, 68);
        lblLength.Name = "lblLength";
        lblLength.Size = new Size(46, 19);
        lblLength.TabIndex = 8;
        lblLength.Text = "Length";

        nudIdentifierLength.Font = new Font("Poppins", 8.5F);
        nudIdentifierLength.Location = new Point(530, 64);
        nudIdentifierLength.Minimum = new decimal(new int[]
        {
            1,
            0,
            0,
            0
        });
        nudIdentifierLength.Name = "nudIdentifierLength";
        nudIdentifierLength.Size = new Size(120, 24);
        nudIdentifierLength.TabIndex = 9;
        nudIdentifierLength.Value = new decimal(new int[]
        {
            6,
            0,
            0,
            0
        });

        pnlAdvancedRegex.BackColor = Color.FromArgb(248, 250, 252);
        pnlAdvancedRegex.Controls.Add(lblPattern);
        pnlAdvancedRegex.Controls.Add(txtRegexPattern);
        pnlAdvancedRegex.Controls.Add(lblPatternHelp);
        pnlAdvancedRegex.Dock = DockStyle.Fill;
        pnlAdvancedRegex.Location = new Point(0, 0);
        pnlAdvancedRegex.Name = "pnlAdvancedRegex";
        pnlAdvancedRegex.Size = new Size(829, 96);
        pnlAdvancedRegex.TabIndex = 1;
        pnlAdvancedRegex.Visible = false;

        lblPattern.AutoSize = true;
        lblPattern.Font = new Font("Poppins", 7.8F, FontStyle.Bold);
        lblPattern.ForeColor = Color.FromArgb(51, 65, 85);
        lblPattern.Location = new Point(18, 18);
        lblPattern.Name = "lblPattern";
        lblPattern.Size = new Size(114, 19);
        lblPattern.TabIndex = 0;
        lblPattern.Text = "Regular Expression";

        txtRegexPattern.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        txtRegexPattern.BorderStyle = BorderStyle.FixedSingle;
        txtRegexPattern.Font = new Font("Consolas", 9F);
        txtRegexPattern.Location = new Point(155, 15);
        txtRegexPattern.Name = "txtRegexPattern";
        txtRegexPattern.Size = new Size(655, 22);
        txtRegexPattern.TabIndex = 1;

        lblPatternHelp.AutoSize = true;
        lblPatternHelp.Font = new Font("Poppins", 7F);
        lblPatternHelp.ForeColor = Color.FromArgb(100, 116, 139);
        lblPatternHelp.Location = new Point(155, 49);
        lblPatternHelp.Name = "lblPatternHelp";
        lblPatternHelp.Size = new Size(465, 17);
        lblPatternHelp.TabIndex = 2;
        lblPatternHelp.Text = "Use Advanced Regex only for complex identifiers that cannot be defined using Simple Setup.";

        pnlBottomCard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        pnlBottomCard.BackColor = Color.White;
        pnlBottomCard.BorderStyle = BorderStyle.FixedSingle;
        pnlBottomCard.Controls.Add(lblSectionTest);
        pnlBottomCard.Controls.Add(lblSectionTestHint);
        pnlBottomCard.Controls.Add(lblTestValue);
        pnlBottomCard.Controls.Add(txtTestValue);
        pnlBottomCard.Controls.Add(btnTestPattern);
        pnlBottomCard.Controls.Add(lblRisk);
        pnlBottomCard.Controls.Add(cmbRisk);
        pnlBottomCard.Controls.Add(chkEnabled);
        pnlBottomCard.Controls.Add(lblTestResult);
        pnlBottomCard.Location = new Point(28, 277);
        pnlBottomCard.Name = "pnlBottomCard";
        pnlBottomCard.Size = new Size(869, 105);
        pnlBottomCard.TabIndex = 2;

        lblSectionTest.AutoSize = true;
        lblSectionTest.Font = new Font("Poppins", 9.5F, FontStyle.Bold);
        lblSectionTest.ForeColor = Color.FromArgb(15, 23, 42);
        lblSectionTest.Location = new Point(20, 9);
        lblSectionTest.Name = "lblSectionTest";
        lblSectionTest.Size = new Size(99, 23);
        lblSectionTest.TabIndex = 0;
        lblSectionTest.Text = "Test & Settings";

        lblSectionTestHint.AutoSize = true;
        lblSectionTestHint.Font = new Font("Poppins", 7.3F);
        lblSectionTestHint.ForeColor = Color.FromArgb(100, 116, 139);
        lblSectionTestHint.Location = new Point(20, 31);
        lblSectionTestHint.Name = "lblSectionTestHint";
        lblSectionTestHint.Size = new Size(181, 17);
        lblSectionTestHint.TabIndex = 1;
        lblSectionTestHint.Text = "Test a sample value before saving.";

        lblTestValue.AutoSize = true;
        lblTestValue.Font = new Font("Poppins", 7.8F, FontStyle.Bold);
        lblTestValue.ForeColor = Color.FromArgb(51, 65, 85);
        lblTestValue.Location = new Point(20, 61);
        lblTestValue.Name = "lblTestValue";
        lblTestValue.Size = new Size(67, 19);
        lblTestValue.TabIndex = 2;
        lblTestValue.Text = "Test Value";

        txtTestValue.BorderStyle = BorderStyle.FixedSingle;
        txtTestValue.Font = new Font("Poppins", 8.5F);
        txtTestValue.Location = new Point(105, 57);
        txtTestValue.Name = "txtTestValue";
        txtTestValue.Size = new Size(300, 24);
        txtTestValue.TabIndex = 3;

        btnTestPattern.BackColor = Color.White;
        btnTestPattern.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnTestPattern.FlatStyle = FlatStyle.Flat;
        btnTestPattern.Font = new Font("Poppins", 8F, FontStyle.Bold);
        btnTestPattern.ForeColor = Color.FromArgb(51, 65, 85);
        btnTestPattern.Location = new Point(415, 56);
        btnTestPattern.Name = "btnTestPattern";
        btnTestPattern.Size = new Size(70, 30);
        btnTestPattern.TabIndex = 4;
        btnTestPattern.Text = "Test";
        btnTestPattern.UseVisualStyleBackColor = false;

        lblRisk.AutoSize = true;
        lblRisk.Font = new Font("Poppins", 7.8F, FontStyle.Bold);
        lblRisk.ForeColor = Color.FromArgb(51, 65, 85);
        lblRisk.Location = new Point(505, 61);
        lblRisk.Name = "lblRisk";
        lblRisk.Size = new Size(32, 19);
        lblRisk.TabIndex = 5;
        lblRisk.Text = "Risk";

        cmbRisk.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbRisk.Font = new Font("Poppins", 8.5F);
        cmbRisk.Location = new Point(550, 56);
        cmbRisk.Name = "cmbRisk";
        cmbRisk.Size = new Size(160, 27);
        cmbRisk.TabIndex = 6;

        chkEnabled.AutoSize = true;
        chkEnabled.Checked = true;
        chkEnabled.CheckState = CheckState.Checked;
        chkEnabled.Font = new Font("Poppins", 8F);
        chkEnabled.ForeColor = Color.FromArgb(51, 65, 85);
        chkEnabled.Location = new Point(750, 59);
        chkEnabled.Name = "chkEnabled";
        chkEnabled.Size = new Size(72, 23);
        chkEnabled.TabIndex = 7;
        chkEnabled.Text = "Enabled";
        chkEnabled.UseVisualStyleBackColor = true;

        lblTestResult.AutoSize = true;
        lblTestResult.Font = new Font("Poppins", 7F);
        lblTestResult.ForeColor = Color.FromArgb(100, 116, 139);
        lblTestResult.Location = new Point(105, 86);
        lblTestResult.Name = "lblTestResult";
        lblTestResult.Size = new Size(145, 17);
        lblTestResult.TabIndex = 8;
        lblTestResult.Text = "Enter a value and click Test.";

        btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnSave.BackColor = Color.FromArgb(23, 105, 255);
        btnSave.FlatAppearance.BorderSize = 0;
        btnSave.FlatStyle = FlatStyle.Flat;
        btnSave.Font = new Font("Poppins", 8.5F, FontStyle.Bold);
        btnSave.ForeColor = Color.White;
        btnSave.Location = new Point(770, 13);
        btnSave.Name = "btnSave";
        btnSave.Size = new Size(130, 38);
        btnSave.TabIndex = 1;
        btnSave.Text = "Save Detector";
        btnSave.UseVisualStyleBackColor = false;

        btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnCancel.BackColor = Color.White;
        btnCancel.FlatAppearance.BorderColor = Color.FromArgb(203, 213, 225);
        btnCancel.FlatStyle = FlatStyle.Flat;
        btnCancel.Font = new Font("Poppins", 8.5F);
        btnCancel.ForeColor = Color.FromArgb(51, 65, 85);
        btnCancel.Location = new Point(655, 13);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new Size(100, 38);
        btnCancel.TabIndex = 0;
        btnCancel.Text = "Cancel";
        btnCancel.UseVisualStyleBackColor = false;

        pnlFooter.BackColor = Color.White;
        pnlFooter.Controls.Add(btnCancel);
        pnlFooter.Controls.Add(btnSave);
        pnlFooter.Location = new Point(0, 492);
        pnlFooter.Name = "pnlFooter";
        pnlFooter.Size = new Size(925, 65);
        pnlFooter.TabIndex = 2;

        AutoScaleMode = AutoScaleMode.None;
        BackColor = Color.White;
        ClientSize = new Size(925, 557);
        Controls.Add(pnlHeader);
        Controls.Add(pnlBody);
        Controls.Add(pnlFooter);
        Font = new Font("Poppins", 9F);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "FrmCustomDetector";
        ShowIcon = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Add Custom Detector";

        pnlHeader.ResumeLayout(false);
        pnlHeader.PerformLayout();
        pnlBody.ResumeLayout(false);
        pnlBasicCard.ResumeLayout(false);
        pnlBasicCard.PerformLayout();
        pnlDefinitionCard.ResumeLayout(false);
        pnlDefinitionCard.PerformLayout();
        pnlDefinitionHost.ResumeLayout(false);
        pnlSimpleSetup.ResumeLayout(false);
        pnlSimpleSetup.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)nudIdentifierLength)
            .EndInit();
        pnlAdvancedRegex.ResumeLayout(false);
        pnlAdvancedRegex.PerformLayout();
        pnlBottomCard.ResumeLayout(false);
        pnlBottomCard.PerformLayout();
        pnlFooter.ResumeLayout(false);
        ResumeLayout(false);
    }
}
