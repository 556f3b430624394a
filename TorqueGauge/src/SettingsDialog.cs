/*
 * The constructor fills a number box and a check box from the ini file, and the OK handler writes
 * their current values back as text before closing the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Utility;

/// <summary>
/// Edits the scale maximum and the mode flag in the instrument ini. OK stores both, Cancel stores
/// nothing; MainForm reads them again when the dialog closes.
/// </summary>
public sealed class SettingsDialog : Form
{
    public SettingsDialog()
    {
        // InitializeComponent must come first: it creates the controls and raises the number box's
        // maximum from the default 100 to 1000, so the default of 110 fits.
        this.InitializeComponent();

        string maxScale = IniFiles.ReadInstrumentIni(InstrumentSettings.SECTION_DIV_SCALE_SETTINGS, InstrumentSettings.MAX_SCALE);
        // A missing key gives 110; text that decimal.Parse rejects throws, and a stored value
        // outside the box's 0 to 1000 range makes the Value setter throw.
        this.maxScaleUpDown.Value = maxScale != null ? decimal.Parse(maxScale) : 110;

        string mode = IniFiles.ReadInstrumentIni(InstrumentSettings.SECTION_TRUE_NORTH_MODE_SETTINGS, InstrumentSettings.TRUE_NORTH_MODE);
        // A missing key reads as false; Convert.ToBoolean accepts the "True" or "False" that
        // bool.ToString writes in the OK handler, and throws on other text.
        this.modeCheckBox.Checked = mode != null && Convert.ToBoolean(mode);
    }

    private void onOkClick(object sender, EventArgs e)
    {
        IniFiles.WriteInstrumentIni(InstrumentSettings.SECTION_DIV_SCALE_SETTINGS, InstrumentSettings.MAX_SCALE, this.maxScaleUpDown.Value.ToString());
        IniFiles.WriteInstrumentIni(InstrumentSettings.SECTION_TRUE_NORTH_MODE_SETTINGS, InstrumentSettings.TRUE_NORTH_MODE, this.modeCheckBox.Checked.ToString());
        // Setting DialogResult closes a dialog shown with ShowDialog, which then returns OK.
        this.DialogResult = DialogResult.OK;
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        this.maxScaleLabel = new Label();
        this.maxScaleUpDown = new NumericUpDown();
        this.modeCheckBox = new CheckBox();
        this.okButton = new Button();
        this.cancelButton = new Button();
        ((System.ComponentModel.ISupportInitialize)(this.maxScaleUpDown)).BeginInit();
        this.SuspendLayout();
        // 
        // maxScaleLabel
        // 
        this.maxScaleLabel.Location = new Point(12, 14);
        this.maxScaleLabel.Name = "maxScaleLabel";
        this.maxScaleLabel.Size = new Size(110, 20);
        this.maxScaleLabel.Text = "Scale maximum:";
        // 
        // maxScaleUpDown
        // 
        this.maxScaleUpDown.DecimalPlaces = 1;
        this.maxScaleUpDown.Location = new Point(168, 12);
        this.maxScaleUpDown.Maximum = 1000;
        this.maxScaleUpDown.Name = "maxScaleUpDown";
        this.maxScaleUpDown.Size = new Size(80, 20);
        // 
        // modeCheckBox
        // 
        this.modeCheckBox.Location = new Point(12, 42);
        this.modeCheckBox.Name = "modeCheckBox";
        this.modeCheckBox.Size = new Size(236, 20);
        this.modeCheckBox.Text = "Powered regardless of batteries";
        // 
        // okButton
        // 
        this.okButton.Location = new Point(92, 74);
        this.okButton.Name = "okButton";
        this.okButton.Size = new Size(75, 23);
        this.okButton.Text = "OK";
        this.okButton.Click += new EventHandler(this.onOkClick);
        // 
        // cancelButton
        // 
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new Point(173, 74);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new Size(75, 23);
        this.cancelButton.Text = "Cancel";
        // 
        // SettingsDialog
        // 
        this.AcceptButton = this.okButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new Size(260, 109);
        this.Controls.Add(this.maxScaleLabel);
        this.Controls.Add(this.maxScaleUpDown);
        this.Controls.Add(this.modeCheckBox);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SettingsDialog";
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "Change color groups";
        ((System.ComponentModel.ISupportInitialize)(this.maxScaleUpDown)).EndInit();
        this.ResumeLayout(false);
    }

    private Label maxScaleLabel;
    private NumericUpDown maxScaleUpDown;
    private CheckBox modeCheckBox;
    private Button okButton;
    private Button cancelButton;

    #endregion
}
