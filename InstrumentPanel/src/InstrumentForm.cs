/*
 * Shows a borderless, topmost panel of thirteen lamp labels inside an instrumentation widget,
 * driven by shared memory maps. On Load, initializePanel looks up the labels and the bezel and
 * lighting groups, restores size and position from the instrument INI, opens the memory maps and
 * starts two timers. timer1 reads annunciator, aircraft-systems and environment data, then passes
 * each lamp value through changeAnnunciatorTransparency, which also checks the battery state. An
 * illumination test sets lightsOn, which keeps timer1 off the lamps until timer3 clears it. Wheel,
 * keys, dragging and the context menu resize, move, lock and toggle the bezel, and writeIni saves
 * that state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Utility;
using System.Net;
using System.Linq;
using MemoryMap;

public sealed class InstrumentForm : Form
{
	private bool lockFlag = false; // Global variable used to indicate whether dragging of the window is permitted or not
	/// <summary>
	/// Index 0 holds the executable path; the constructor uses its length to choose between full
	/// command-line settings and the shared panel INI.
	/// </summary>
	public string[] CommandLineArgs = Environment.GetCommandLineArgs();

	private double scaleVal = 1d;      // initialize window size to 100%

	/// <summary>
	/// Filled by name lookup in initializePanel; each stays null until the form's Load event has
	/// run.
	/// </summary>
	private PerpetuumSoft.Instrumentation.Model.Label FltCtrlLgt;
	private PerpetuumSoft.Instrumentation.Model.Label HydSysLgt;
	private PerpetuumSoft.Instrumentation.Model.Label ElecSysLgt;
	private PerpetuumSoft.Instrumentation.Model.Label EnvSysLgt;
	private PerpetuumSoft.Instrumentation.Model.Label FuelLgt;
	private PerpetuumSoft.Instrumentation.Model.Label FireLgt;
	private PerpetuumSoft.Instrumentation.Model.Label CommYawLgt;
	private PerpetuumSoft.Instrumentation.Model.Label TransmissionLgt;
	private PerpetuumSoft.Instrumentation.Model.Label ARMMrgtLgt;
	private PerpetuumSoft.Instrumentation.Model.Label EngOilLgt;
	private PerpetuumSoft.Instrumentation.Model.Label XmsnOilLgt;
	private PerpetuumSoft.Instrumentation.Model.Label EngInltLgt;
	private PerpetuumSoft.Instrumentation.Model.Label RADARLgt;

	/// <summary>
	/// Inclusive lower bound of the range in which a lamp label is hidden; only element 0 is read.
	/// </summary>
	private double[] FltCtrlRange = { 1, 1 };
	private double[] HydSysRange = { 1, 1 };
	private double[] ElecSysRange = { 1, 1 };
	private double[] EnvSysRange = { 1, 1 };
	private double[] FuelRange = { 1, 1 };
	private double[] FireRange = { 1, 1 };
	private double[] CommYawRange = { 1, 1 };
	private double[] TransmissionRange = { 1, 1 };
	private double[] ARMMrgtRange = { 1, 1 };
	private double[] EngOilRange = { 1, 1 };
	private double[] XmsnOilRange = { 1, 1 };
	private double[] EngInltRange = { 1, 1 };
	private double[] RADARRange = { 1, 1 };

	/// <summary>
	/// Exclusive upper bound paired with the matching Range array, so the defaults give the range 1
	/// &lt;= Value &lt; 2.
	/// </summary>
	private double[] FltCtrlRangeEnd = { 2, 2 };
	private double[] HydSysRangeEnd = { 2, 2 };
	private double[] ElecSysRangeEnd = { 2, 2 };
	private double[] EnvSysRangeEnd = { 2, 2 };
	private double[] FuelRangeEnd = { 2, 2 };
	private double[] FireRangeEnd = { 2, 2 };
	private double[] CommYawRangeEnd = { 2, 2 };
	private double[] TransmissionRangeEnd = { 2, 2 };
	private double[] ARMMrgtRangeEnd = { 2, 2 };
	private double[] EngOilRangeEnd = { 2, 2 };
	private double[] XmsnOilRangeEnd = { 2, 2 };
	private double[] EngInltRangeEnd = { 2, 2 };
	private double[] RADARRangeEnd = { 2, 2 };
	/// <summary>
	/// True when either battery reports power; timer1 refreshes it only after updating the lamps,
	/// so the lamps use the previous tick's state.
	/// </summary>
	private bool batPowerOn = false;
	/// <summary>
	/// Set while an illumination test is running, so that timer1 does not overwrite the test state
	/// of the lamps.
	/// </summary>
	private bool lightsOn = false;

	/// <summary>
	/// Bezel is toggled from the menu; the night and day groups are hidden at load and then driven
	/// by timer1 according to the lighting mode.
	/// </summary>
	private PerpetuumSoft.Instrumentation.Model.Group bezelGroup;
	private PerpetuumSoft.Instrumentation.Model.Group nightLightGroup;
	private PerpetuumSoft.Instrumentation.Model.Group dayLightGroup;

	/// <summary>
	/// Owns timer1, timer3 and the context menu, which are created with it in InitializeComponent
	/// and released in Dispose.
	/// </summary>
	private IContainer components;

	private PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget instr;
	/// <summary>
	/// Polling timer; its interval comes from InstrumentSettings.valueReadInterval and it is
	/// enabled only after the memory maps are open.
	/// </summary>
	private Timer timer1;
	private ContextMenuStrip contextMenuStrip1;
	private ToolStripMenuItem msMenuLockWindow;
	private ToolStripMenuItem msMenuShowBezel;
	private ToolStripSeparator Sep1;
	private ToolStripMenuItem msMenuResetSize;
	private ToolStripSeparator Sep2;
	private ToolStripMenuItem tsmCloseWindow;
	/// <summary>
	/// Ticks every 3000 ms from Load onward and ends any running illumination test on the next
	/// tick.
	/// </summary>
	private Timer timer3;

	/// <summary>
	/// Used together with ReleaseCapture to start a native window drag from a click anywhere on the
	/// panel.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public extern static int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

	[System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public extern static bool ReleaseCapture();



	public InstrumentForm()
	{
		// Must run first because the branches below change menu items and the widget that it
		// creates.
		InitializeComponent();

		ApplicationSettings.dataFilePath = IniFiles.GetInstrumentDataFilePath(CommandLineArgs[0]); // Use same INI file locations as if being run as launcher

		// Twelve or more arguments mean the settings come from the command line: a per-instrument
		// INI path, a fixed interface endpoint, and no Close item in the menu.
		if (CommandLineArgs.Length >= 12)
		{
			StartUp.parseCommandLine(CommandLineArgs);
			ApplicationSettings.iniPathInstrument = ApplicationSettings.dataFilePath + @"\" + InstrumentSettings.panelName + StringLookup.bq(-327973714) + InstrumentSettings.instrumentNumber + ".ini";

			//Switch off the close window option for non-launcher

			tsmCloseWindow.Visible = false;
			Sep2.Visible = false;

			// IPAddress.Parse throws on a malformed address, so a bad argument stops construction
			// here.
			InstrumentConnection.address = IPAddress.Parse(InstrumentSettings.interfaceIPAddress.Trim());
			InstrumentConnection.port = InstrumentSettings.interfacePortNumber;
			InstrumentConnection.endPoint = new IPEndPoint(InstrumentConnection.address, InstrumentConnection.port);

			if (InstrumentSettings.lockInstrument == true) // if panel is locked, disable right-click context menu
			{
				instr.ContextMenu = null;
			}

		}
		else
		{
			// Fewer arguments uses the shared panel ini and whatever interface address
			// InstrumentConnection already holds.
			ApplicationSettings.iniPathInstrument = ApplicationSettings.dataFilePath + @"\InstrumentPanelArray.ini";

			InstrumentConnection.endPoint = new IPEndPoint(InstrumentConnection.address, InstrumentConnection.port);
		}

		// When unlicensed, the first tick, 600000 ms after construction, hides the whole widget;
		// later ticks only keep it hidden because this timer is never stopped.
		if (InstrumentSettings.instrumentLicensed == false)
		{
			Timer t = new Timer();
			t.Tick += delegate (object sender, EventArgs e) { instr.Visible = false; };
			t.Interval = 600000; // 600000 = 10 mins
			t.Enabled = true;
		}

		// The wheel handler is attached to the widget because the widget, not the form, receives
		// wheel input while it covers the client area.
		instr.MouseWheel += windowScale;
	}

	private void changeSize(double scaleVal)
	{
		// Scales the 264 x 312 base size; for example, scaleVal 1.5 gives 396 x 468 pixels.
		Size = new Size((int)Math.Round(264 * scaleVal), (int)Math.Round(312 * scaleVal));

		instr.Size = Size;
		instr.ZoomScale = scaleVal;
	}

	private void windowScale(object sender, MouseEventArgs e)
	{
		if (lockFlag != true)
		{
			// One standard wheel notch of 120 gives 120 / 1000 / 16 = 0.0075, the same step as the
			// + and - keys.
			double scaleSens = e.Delta / 1000d / 16d;
			scaleVal += scaleSens;
			changeSize(scaleVal);
			writeIni();
		}
	}

	/// <summary>
	/// Unlike the wheel handler, this one ignores lockFlag; keys other than Add and Subtract leave
	/// the scale unchanged but still resize and rewrite the INI.
	/// </summary>
	private void windowScale(object sender, KeyEventArgs e)
	{
		double scaleSens = 0;
		if (e.KeyCode == Keys.Add)
			scaleSens = 0.0075;
		else if (e.KeyCode == Keys.Subtract)
			scaleSens = -0.0075;
		scaleVal += scaleSens;
		changeSize(scaleVal);
		writeIni();
	}

	private void writeIni()
	{
		// Saves the location relative to the screen holding the form, so readIni can place it on
		// the same monitor even if monitor offsets change.
		Screen scrn = Screen.FromControl(this);
		int screenNo = Array.IndexOf(Screen.AllScreens, scrn);
		int scrnOffsetX = scrn.Bounds.X;
		int scrnOffsetY = scrn.Bounds.Y;
		int relativeX = Location.X - scrnOffsetX;
		int relativeY = Location.Y - scrnOffsetY;
		IniFiles.WriteInstrumentIni("formScaleLocation", "screenNo", "" + screenNo);
		IniFiles.WriteInstrumentIni("formScaleLocation", "relativeX", "" + relativeX);
		IniFiles.WriteInstrumentIni("formScaleLocation", "relativeY", "" + relativeY);
		IniFiles.WriteInstrumentIni("formScaleLocation", "lockFlag", "" + msMenuLockWindow.Checked);
		IniFiles.WriteInstrumentIni("formScale", "scaleVal", "" + scaleVal);
	}

	private void readIni()
	{

		// relativeX acts as the marker that a saved layout exists; when it does, relativeY is
		// parsed as well, and int.Parse throws if it is absent.
		if (IniFiles.ReadInstrumentIni("formScaleLocation", "relativeX") != null)
		{
			int screenNo = 0;
			if (IniFiles.ReadInstrumentIni("formScaleLocation", "screenNo") != null)
				screenNo = int.Parse(IniFiles.ReadInstrumentIni("formScaleLocation", "screenNo"));
			// A saved monitor index past the current screen count falls back to the primary list
			// entry 0, for example index 2 with only two screens.
			if (screenNo > Screen.AllScreens.Count() - 1)
				screenNo = 0;
			var scrn = Screen.AllScreens[screenNo];
			int scrnOffsetX = scrn.Bounds.X;
			int scrnOffsetY = scrn.Bounds.Y;
			var nlocX = int.Parse(IniFiles.ReadInstrumentIni("formScaleLocation", "relativeX")) + scrnOffsetX;
			var nlocY = int.Parse(IniFiles.ReadInstrumentIni("formScaleLocation", "relativeY")) + scrnOffsetY;
			Location = new Point(nlocX, nlocY);
			if (IniFiles.ReadInstrumentIni("formScaleLocation", "lockFlag") != null)
				lockFlag = bool.Parse(IniFiles.ReadInstrumentIni("formScaleLocation", "lockFlag")) || InstrumentSettings.lockInstrument;
			else
				lockFlag = InstrumentSettings.lockInstrument;
			msMenuLockWindow.Checked = lockFlag;
			if (IniFiles.ReadInstrumentIni("formScale", "scaleVal") != null)
				scaleVal = double.Parse(IniFiles.ReadInstrumentIni("formScale", "scaleVal"));
		}
		// Runs even without saved values, so the form always starts at scaleVal, which defaults to
		// 1.0.
		changeSize(scaleVal);
	}

	/// <summary>
	/// Load handler; the order matters: the groups must be fetched before setShowBezel, and the
	/// memory maps must be opened before timer1 starts reading them.
	/// </summary>
	private void initializePanel(object sender, System.EventArgs e)
	{
		FltCtrlLgt = instr.Instrument.GetObject("FltCtrlLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		HydSysLgt = instr.Instrument.GetObject("HydSysLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		ElecSysLgt = instr.Instrument.GetObject("ElecSysLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		EnvSysLgt = instr.Instrument.GetObject("EnvSysLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		FuelLgt = instr.Instrument.GetObject("FuelLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		FireLgt = instr.Instrument.GetObject("FireLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		CommYawLgt = instr.Instrument.GetObject("CommYawLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		TransmissionLgt = instr.Instrument.GetObject("TransmissionLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		ARMMrgtLgt = instr.Instrument.GetObject("ARMMrgtLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		EngOilLgt = instr.Instrument.GetObject("EngOilLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		XmsnOilLgt = instr.Instrument.GetObject("XmsnOilLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		EngInltLgt = instr.Instrument.GetObject("EngInltLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;
		RADARLgt = instr.Instrument.GetObject("RADARLgt.a") as PerpetuumSoft.Instrumentation.Model.Label;

		bezelGroup = instr.Instrument.GetObject("Bezel") as PerpetuumSoft.Instrumentation.Model.Group;
		nightLightGroup = instr.Instrument.GetObject("NightGroup") as PerpetuumSoft.Instrumentation.Model.Group;
		dayLightGroup = instr.Instrument.GetObject("DayGroup") as PerpetuumSoft.Instrumentation.Model.Group;
		// Both lighting overlays start hidden; timer1 turns on only the one that matches
		// InstrumentSettings.instrumentLighting.
		nightLightGroup.Visible = false;
		dayLightGroup.Visible = false;

		setShowBezel();
		readIni();
		initMemoryMaps();

		if (InstrumentSettings.lockInstrument == true)
		{
			instr.ContextMenuStrip = null;
		}

		timer1.Interval = InstrumentSettings.valueReadInterval;
		timer1.Enabled = true;
		timer3.Start();
	}

	/// <summary>
	/// A stored INI value overrides InstrumentSettings.showBezel, and the menu item's Checked flag
	/// records whether that override exists; its text always names the action the next click
	/// performs.
	/// </summary>
	private void setShowBezel()
	{
		if (IniFiles.ReadInstrumentIni("showBezel", "ShowBezel") != null)
		{
			bezelGroup.Visible = Convert.ToBoolean(IniFiles.ReadInstrumentIni("showBezel", "ShowBezel"));

			if (bezelGroup.Visible == false)
				msMenuShowBezel.Text = "Show Bezel";
			else
				msMenuShowBezel.Text = "Hide Bezel";

			msMenuShowBezel.Checked = true;
		}
		else
		{
			bezelGroup.Visible = InstrumentSettings.showBezel;
			if (bezelGroup.Visible == true)
				msMenuShowBezel.Text = "Hide Bezel";
			else
				msMenuShowBezel.Text = "Show Bezel";

			msMenuShowBezel.Checked = false;
		}
		// The widget is asked to recalculate so the changed bezel visibility takes effect.
		instr.Instrument.Recalculate();
	}

	private void initMemoryMaps()
	{
		EnviroData.openOrCreate();
		EnviroData.initialize();

		AcfSystemsData.openOrCreate();
		AcfSystemsData.initialize();

		AnnunciatorData.openOrCreate();
		AnnunciatorData.initialize();

		MiscData.openOrCreate();
		MiscData.initialize();

		ButtonData.openOrCreate();
		ButtonData.initialize();
	}

	/// <summary>
	/// The element named "Form1.a" acts as the test button; a left press anywhere else starts a
	/// window drag, unless the window is locked.
	/// </summary>
	private void mouseDepressedHandler(object sender, MouseEventArgs e)
	{
		PerpetuumSoft.Instrumentation.Model.Element itemClicked = instr.GetElementAt(e.X, e.Y);

		if (String.Compare(itemClicked.Name, "Form1.a") != 0)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (lockFlag == true)
					Cursor.Current = Cursors.No;

				else
				{
					Cursor.Current = Cursors.Hand;
					ReleaseCapture();
					// 0xA1 with wParam 2 is WM_NCLBUTTONDOWN on HTCAPTION, so Windows moves the
					// borderless window as if its title bar had been dragged.
					SendMessage(Handle, 0xA1, 0x2, 0);
				}
			}
		}
		else if (String.Compare(itemClicked.Name, "Form1.a") == 0)
		{
			IlluminationTest(true);
		}
	}

	/// <summary>
	/// With the default ranges, passing 1 hides every label while battery power is on, and passing
	/// 0 shows every label. When timer3 ends the test, all labels are visible until the next timer1
	/// tick restores the data values.
	/// </summary>
	private void IlluminationTest(bool clickedOn)
	{
		if (clickedOn == true)
		{
			lightsOn = true;

			changeAnnunciatorTransparency(1, 1);
			changeAnnunciatorTransparency(2, 1);
			changeAnnunciatorTransparency(3, 1);
			changeAnnunciatorTransparency(4, 1);
			changeAnnunciatorTransparency(5, 1);
			changeAnnunciatorTransparency(6, 1);
			changeAnnunciatorTransparency(7, 1);
			changeAnnunciatorTransparency(8, 1);
			changeAnnunciatorTransparency(9, 1);
			changeAnnunciatorTransparency(10, 1);
			changeAnnunciatorTransparency(11, 1);
			changeAnnunciatorTransparency(12, 1);
			changeAnnunciatorTransparency(13, 1);
		}
		else
		{
			lightsOn = false;

			changeAnnunciatorTransparency(1, 0);
			changeAnnunciatorTransparency(2, 0);
			changeAnnunciatorTransparency(3, 0);
			changeAnnunciatorTransparency(4, 0);
			changeAnnunciatorTransparency(5, 0);
			changeAnnunciatorTransparency(6, 0);
			changeAnnunciatorTransparency(7, 0);
			changeAnnunciatorTransparency(8, 0);
			changeAnnunciatorTransparency(9, 0);
			changeAnnunciatorTransparency(10, 0);
			changeAnnunciatorTransparency(11, 0);
			changeAnnunciatorTransparency(12, 0);
			changeAnnunciatorTransparency(13, 0);
		}
	}

	/// <summary>
	/// Only the illumination test button is handled; timer1 consumes only presses listed in its
	/// button array.
	/// </summary>
	private void processButtonPress(string btnPressed)
	{
		if (btnPressed == "ILLUMINATION_TEST")
			IlluminationTest(true);
	}

	/// <summary>
	/// Saves position and scale each time the form loses focus, which records where a drag left the
	/// window.
	/// </summary>
	private void formDeactivate(object sender, System.EventArgs e)
	{
		writeIni();
	}

	private void mouseReleasedHandler(object sender, MouseEventArgs e)
	{
		Cursor = Cursors.Default;
	}

	/// <summary>
	/// CheckOnClick has already toggled Checked before Click fires, so this saves and applies the
	/// new lock state.
	/// </summary>
	private void lockWindow(object sender, System.EventArgs e)
	{
		IniFiles.WriteInstrumentIni("formScaleLocation", "lockFlag", "" + msMenuLockWindow.Checked);
		lockFlag = msMenuLockWindow.Checked;
	}

	/// <summary>
	/// CheckOnClick toggles Checked before this runs. Starting unchecked with the text "Hide
	/// Bezel", one click stores false and hides the bezel. The next click unchecks the item and
	/// writes null for the section, so setShowBezel falls back to InstrumentSettings.showBezel.
	/// </summary>
	private void showBezel(object sender, System.EventArgs e)
	{
		if (msMenuShowBezel.Checked && msMenuShowBezel.Text == "Show Bezel")
			IniFiles.WriteInstrumentIni("showBezel", "ShowBezel", "" + true);
		else if (msMenuShowBezel.Checked && msMenuShowBezel.Text == "Hide Bezel")
			IniFiles.WriteInstrumentIni("showBezel", "ShowBezel", "" + false);
		else
			IniFiles.WriteInstrumentIni("showBezel", null, null);

		setShowBezel();
	}

	/// <summary>
	/// The reset scale is not written here; it is saved by the next writeIni, for example on
	/// deactivation.
	/// </summary>
	private void resetSize(object sender, System.EventArgs e)
	{
		scaleVal = 1;
		changeSize(scaleVal);
	}

	private void closeWindow(object sender, System.EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// A lamp label is hidden only when Value is in [Range[0], RangeEnd[0]), that is 1 &lt;= Value
	/// &lt; 2, and battery power is on; any other value, or no battery power, shows it. Only index
	/// 0 of each array is read.
	/// </summary>
	private void changeAnnunciatorTransparency(int channel, double Value)
	{
		// Channels 1 to 13 match, in order, the labels fetched in initializePanel; any other
		// channel changes nothing.
		if (channel == 1)
		{
			if (Value >= FltCtrlRange[0] && Value < FltCtrlRangeEnd[0] && batPowerOn == true)
				FltCtrlLgt.Visible = false;
			else
				FltCtrlLgt.Visible = true;
		}

		if (channel == 2)
		{
			if (Value >= HydSysRange[0] && Value < HydSysRangeEnd[0] && batPowerOn == true)
				HydSysLgt.Visible = false;
			else
				HydSysLgt.Visible = true;
		}

		if (channel == 3)
		{
			if (Value >= ElecSysRange[0] && Value < ElecSysRangeEnd[0] && batPowerOn == true)
				ElecSysLgt.Visible = false;
			else
				ElecSysLgt.Visible = true;
		}

		if (channel == 4)
		{
			if (Value >= EnvSysRange[0] && Value < EnvSysRangeEnd[0] && batPowerOn == true)
				EnvSysLgt.Visible = false;
			else
				EnvSysLgt.Visible = true;
		}

		if (channel == 5)
		{

			if (Value >= FuelRange[0] && Value < FuelRangeEnd[0] && batPowerOn == true)
				FuelLgt.Visible = false;
			else
				FuelLgt.Visible = true;
		}

		if (channel == 6)
		{
			if (Value >= FireRange[0] && Value < FireRangeEnd[0] && batPowerOn == true)
				FireLgt.Visible = false;
			else
				FireLgt.Visible = true;
		}

		if (channel == 7)
		{
			if (Value >= CommYawRange[0] && Value < CommYawRangeEnd[0] && batPowerOn == true)
				CommYawLgt.Visible = false;
			else
				CommYawLgt.Visible = true;
		}
		if (channel == 8)
		{
			if (Value >= TransmissionRange[0] && Value < TransmissionRangeEnd[0] && batPowerOn == true)
				TransmissionLgt.Visible = false;
			else
				TransmissionLgt.Visible = true;
		}

		if (channel == 9)
		{
			if (Value >= ARMMrgtRange[0] && Value < ARMMrgtRangeEnd[0] && batPowerOn == true)
				ARMMrgtLgt.Visible = false;
			else
				ARMMrgtLgt.Visible = true;
		}

		if (channel == 10)
		{
			if (Value >= EngOilRange[0] && Value < EngOilRangeEnd[0] && batPowerOn == true)
				EngOilLgt.Visible = false;
			else
				EngOilLgt.Visible = true;
		}

		if (channel == 11)
		{
			if (Value >= XmsnOilRange[0] && Value < XmsnOilRangeEnd[0] && batPowerOn == true)
				XmsnOilLgt.Visible = false;
			else
				XmsnOilLgt.Visible = true;
		}

		if (channel == 12)
		{
			if (Value >= EngInltRange[0] && Value < EngInltRangeEnd[0] && batPowerOn == true)
				EngInltLgt.Visible = false;
			else
				EngInltLgt.Visible = true;
		}
		if (channel == 13)
		{
			if (Value >= RADARRange[0] && Value < RADARRangeEnd[0] && batPowerOn == true)
				RADARLgt.Visible = false;
			else
				RADARLgt.Visible = true;
		}
	}

	/// <summary>
	/// Runs every valueReadInterval ms. It reads three maps, updates the lamps unless a test is
	/// running, handles a pending button press, and then refreshes the battery and lighting state.
	/// </summary>
	private void timer1_Tick(object sender, EventArgs e)
	{
		string[] button = { "ILLUMINATION_TEST" }; // Test Existing Buttons

		try
		{
			EnviroData.read();
			AcfSystemsData.read();
			AnnunciatorData.read();

			if (lightsOn == false)
			{
				this.changeAnnunciatorTransparency(1, AnnunciatorData.data.CWL1);
				this.changeAnnunciatorTransparency(2, AnnunciatorData.data.CWL2);
				this.changeAnnunciatorTransparency(3, AnnunciatorData.data.CWL3);
				this.changeAnnunciatorTransparency(4, AnnunciatorData.data.CWL4);
				this.changeAnnunciatorTransparency(5, AnnunciatorData.data.CWL5);
				this.changeAnnunciatorTransparency(6, AnnunciatorData.data.CWL6);
				this.changeAnnunciatorTransparency(7, AnnunciatorData.data.CWL7);
				this.changeAnnunciatorTransparency(8, AnnunciatorData.data.CWL8);
				this.changeAnnunciatorTransparency(9, AnnunciatorData.data.CWL9);
				this.changeAnnunciatorTransparency(10, AnnunciatorData.data.CWL10);
				this.changeAnnunciatorTransparency(11, AnnunciatorData.data.CWL11);
				this.changeAnnunciatorTransparency(12, AnnunciatorData.data.CWL12);
				this.changeAnnunciatorTransparency(13, AnnunciatorData.data.CWL13);

			}

			ButtonData.getButtonPress();
			// A press is removed from the shared data only when this panel recognises it, so
			// presses meant for other buttons are left in place.
			if (button.Contains(ButtonData.data.ButtonPressed))
			{
				this.processButtonPress(ButtonData.data.ButtonPressed);
				ButtonData.removeButtonPress();
			}


			if (batPowerOn != ((AcfSystemsData.data.Battery1PowerOn) > 0 || (AcfSystemsData.data.Battery2PowerOn) > 0))
			{
				batPowerOn = ((AcfSystemsData.data.Battery1PowerOn) > 0 || (AcfSystemsData.data.Battery2PowerOn) > 0);
			}

			// In mode "D" the night overlay appears when the environment reports darkness and
			// night mode is enabled; mode "N" drives the day overlay under the same condition; any
			// other mode changes neither.
			if (InstrumentSettings.instrumentLighting == "D")
			{
				nightLightGroup.Visible = ((EnviroData.data.IsDark > 0)) && InstrumentSettings.enableNightMode;
			}
			else if (InstrumentSettings.instrumentLighting == "N")
			{
				dayLightGroup.Visible = ((EnviroData.data.IsDark > 0)) && InstrumentSettings.enableNightMode;
			}

		}
		catch { }


	}

	/// <summary>
	/// Also fires when readIni restores the lock, so Reset Size is disabled whenever the window
	/// starts locked.
	/// </summary>
	private void msMenuLockWindow_CheckedChanged(object sender, EventArgs e)
	{
		msMenuResetSize.Enabled = !msMenuLockWindow.Checked;
	}
	

	/// <summary>
	/// Only sets the hover cursor: a hand over the test element, a no-entry sign when locked, and
	/// the default cursor otherwise.
	/// </summary>
	private void mouseMoveHandler(object sender, MouseEventArgs e)
	{
		PerpetuumSoft.Instrumentation.Model.Element itemUnderMouse = instr.GetElementAt(e.X, e.Y);
		if (String.Compare(itemUnderMouse.Name, "Form1.a") == 0)
		{
			Cursor.Current = Cursors.Hand;
		}
		else if (lockFlag == true)
		{
			Cursor.Current = Cursors.No;
		}
		else
		{
			Cursor.Current = Cursors.Default;
		}

	}

	/// <summary>
	/// Because timer3 runs continuously, a test lasts between 0 and 3 seconds, depending on when it
	/// began within the 3000 ms cycle.
	/// </summary>
	private void timer3_Tick(object sender, EventArgs e)
	{
		if (lightsOn == true)
			IlluminationTest(false);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the widget and menu and wires every handler. TransparencyKey equals BackColor, so
	/// with no border only the drawn instrument is visible. Key and mouse events are attached to
	/// both the form and the widget, so input reaches the handlers whichever one receives it.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(InstrumentForm));
		instr = new PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget();
		contextMenuStrip1 = new ContextMenuStrip(components);
		msMenuLockWindow = new ToolStripMenuItem();
		msMenuShowBezel = new ToolStripMenuItem();
		Sep1 = new ToolStripSeparator();
		msMenuResetSize = new ToolStripMenuItem();
		Sep2 = new ToolStripSeparator();
		tsmCloseWindow = new ToolStripMenuItem();
		timer1 = new Timer(components);
		timer3 = new Timer(components);
		contextMenuStrip1.SuspendLayout();
		SuspendLayout();

		instr.AutoValidate = AutoValidate.EnablePreventFocusChange;
		instr.ContextMenuStrip = contextMenuStrip1;
		instr.Cursor = Cursors.Default;
		instr.HideFocusRectangle = true;
		instr.InstrumentationStream = resources.GetString(StringLookup.bq(-327973137));
		instr.Location = new Point(0, 0);
		instr.Maximum = 0d;
		instr.Minimum = 0d;
		instr.Name = StringLookup.bq(-327973360);
		instr.Size = new Size(264, 312);
		instr.SliderName = StringLookup.bq(-327973337);
		instr.TabIndex = 1;
		instr.KeyDown += windowScale;
		instr.MouseDown += mouseDepressedHandler;
		instr.MouseUp += mouseReleasedHandler;

		contextMenuStrip1.Font = new Font(StringLookup.bq(-327973318), 9f);
		contextMenuStrip1.Items.AddRange(new ToolStripItem[] { msMenuLockWindow, msMenuShowBezel, Sep1, msMenuResetSize, Sep2, tsmCloseWindow });
		contextMenuStrip1.Name = StringLookup.bq(-327973301);
		contextMenuStrip1.Size = new Size(186, 104);

		msMenuLockWindow.CheckOnClick = true;
		msMenuLockWindow.Image = (Image)resources.GetObject(StringLookup.bq(-327973277));
		msMenuLockWindow.ImageAlign = ContentAlignment.MiddleLeft;
		msMenuLockWindow.Name = StringLookup.bq(-327972990);
		msMenuLockWindow.Size = new Size(185, 22);
		msMenuLockWindow.Text = StringLookup.bq(-327972961);
		msMenuLockWindow.ToolTipText = StringLookup.bq(-327972933);
		msMenuLockWindow.CheckedChanged += msMenuLockWindow_CheckedChanged;
		msMenuLockWindow.Click += lockWindow;

		msMenuShowBezel.CheckOnClick = true;
		msMenuShowBezel.Image = (Image)resources.GetObject(StringLookup.bq(-327972895));
		msMenuShowBezel.Name = StringLookup.bq(-327973110);
		msMenuShowBezel.Size = new Size(185, 22);
		msMenuShowBezel.Text = "Show Bezel";
		msMenuShowBezel.Click += showBezel;

		Sep1.Name = StringLookup.bq(-327973079);
		Sep1.Size = new Size(182, 6);

		msMenuResetSize.Image = (Image)resources.GetObject(StringLookup.bq(-327973049));
		msMenuResetSize.Name = StringLookup.bq(-327973027);
		msMenuResetSize.Size = new Size(185, 22);
		msMenuResetSize.Text = StringLookup.bq(-327973007);
		msMenuResetSize.Click += resetSize;

		Sep2.Name = StringLookup.bq(-327974784);
		Sep2.Size = new Size(182, 6);

		tsmCloseWindow.Image = (Image)resources.GetObject(StringLookup.bq(-327974749));
		tsmCloseWindow.Name = StringLookup.bq(-327974730);
		tsmCloseWindow.Size = new Size(185, 22);
		tsmCloseWindow.Text = StringLookup.bq(-327974713);
		tsmCloseWindow.ToolTipText = StringLookup.bq(-327974708);
		tsmCloseWindow.Click += closeWindow;

		timer1.Tick += timer1_Tick;

		timer3.Interval = 3000;
		timer3.Tick += timer3_Tick;

		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		BackColor = Color.DarkSlateGray;
		ClientSize = new Size(264, 312);
		ControlBox = false;
		Controls.Add(instr);
		DoubleBuffered = true;
		Font = new Font(StringLookup.bq(-327974682), 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		ForeColor = SystemColors.ControlText;
		FormBorderStyle = FormBorderStyle.None;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = StringLookup.bq(-327974909);
		ShowIcon = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.Manual;
		TopMost = true;
		TransparencyKey = Color.DarkSlateGray;
		Deactivate += formDeactivate;
		Load += initializePanel;
		KeyDown += windowScale;
		MouseDown += mouseDepressedHandler;
		MouseMove += mouseMoveHandler;
		MouseUp += mouseReleasedHandler;
		contextMenuStrip1.ResumeLayout(false);
		ResumeLayout(false);
	}
}
