/*
 * Builds the machine's objects, turns each button press into a call on Scratch4Operations with
 * numbers parsed from the text boxes, and shows status and results. InitializePrimary creates
 * ControlStructure, then DataIOHandler, which links itself into it as SDD.DIOH, then
 * Scratch4Operations with both. Busy changes and the static test and wear events can be raised on
 * other threads, so their handlers post their UI updates to the window's thread with BeginInvoke.
 * Handlers subscribed in InitializePrimary are removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ScratchOperatingSoftware
{
    /// <summary>
    /// The main window: it creates the machine's classes, offers each operation with its
    /// parameters and shows what the operations report.
    /// </summary>
    public class Primary : System.Windows.Forms.Form
    {
        //Data Members
        public ControlStructure SDD;
        /// <summary>
        /// The same object as SDD.DIOH, because DataIOHandler's constructor sets that field.
        /// </summary>
        public DataIOHandler DIOH;
        public Scratch4Operations Operations;
        /// <summary>
        /// Every button on the form except Emergency Halt and Clear Halt; ShowMachineState enables
        /// them only while the machine is not busy.
        /// </summary>
        private List<Button> OperationButtons;

        //Designer components
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label StartLoadLabel;
        private System.Windows.Forms.TextBox StartLoadTextBox;
        private System.Windows.Forms.Label EndLoadLabel;
        private System.Windows.Forms.TextBox EndLoadTextBox;
        private System.Windows.Forms.Label LengthLabel;
        private System.Windows.Forms.TextBox LengthTextBox;
        private System.Windows.Forms.Label VelocityLabel;
        private System.Windows.Forms.TextBox VelocityTextBox;
        private System.Windows.Forms.Label ProfileVelocityLabel;
        private System.Windows.Forms.TextBox ProfileVelocityTextBox;
        private System.Windows.Forms.Label MHCLabel;
        private System.Windows.Forms.TextBox MHCTextBox;
        private System.Windows.Forms.Label MRCLabel;
        private System.Windows.Forms.TextBox MRCTextBox;
        private System.Windows.Forms.Label LeadInLabel;
        private System.Windows.Forms.TextBox LeadInTextBox;
        private System.Windows.Forms.Label IterationsLabel;
        private System.Windows.Forms.TextBox IterationsTextBox;
        private System.Windows.Forms.Label HzLabel;
        private System.Windows.Forms.TextBox HzTextBox;
        private System.Windows.Forms.Label DepthLabel;
        private System.Windows.Forms.TextBox DepthTextBox;
        private System.Windows.Forms.Label RateLabel;
        private System.Windows.Forms.TextBox RateTextBox;
        private System.Windows.Forms.Label RepetitionsLabel;
        private System.Windows.Forms.TextBox RepetitionsTextBox;
        private System.Windows.Forms.Label LoadTimeLabel;
        private System.Windows.Forms.TextBox LoadTimeTextBox;
        private System.Windows.Forms.Label JogDistanceLabel;
        private System.Windows.Forms.TextBox JogDistanceTextBox;
        private System.Windows.Forms.Label AMUFactorLabel;
        private System.Windows.Forms.TextBox AMUFactorTextBox;
        private System.Windows.Forms.CheckBox WithProfileCheckBox;
        private System.Windows.Forms.Button RunScratchButton;
        private System.Windows.Forms.Button RunProfileButton;
        private System.Windows.Forms.Button FakeScratchButton;
        private System.Windows.Forms.Button WearTestButton;
        private System.Windows.Forms.Button IndenterTestButton;
        private System.Windows.Forms.Button TargetDepthTestButton;
        private System.Windows.Forms.Button ApplyLoadButton;
        private System.Windows.Forms.Button FindMHCButton;
        private System.Windows.Forms.Button ZeroLoadGeneratorButton;
        private System.Windows.Forms.Button ResetLoadGeneratorButton;
        private System.Windows.Forms.Button ResetMachineButton;
        private System.Windows.Forms.Button FullResetButton;
        private System.Windows.Forms.Button JogGeneratorHighButton;
        private System.Windows.Forms.Button JogGeneratorLowButton;
        private System.Windows.Forms.Button JogHeadLeftButton;
        private System.Windows.Forms.Button JogHeadRightButton;
        private System.Windows.Forms.Button TestOpsButton;
        private System.Windows.Forms.Button CalibrateButton;
        private System.Windows.Forms.Button EmergencyHaltButton;
        private System.Windows.Forms.Button ClearHaltButton;
        private System.Windows.Forms.ComboBox ChannelComboBox;
        private System.Windows.Forms.Label StatusLabel;
        private System.Windows.Forms.Label MhcResultLabel;
        private System.Windows.Forms.Label WearLabel;
        private System.Windows.Forms.Label ResultsLabel;

        #region Primary Methods
        public Primary()
        {
            // Must come first: InitializePrimary fills ChannelComboBox and collects buttons from
            // Controls, and neither exists before this call.
            InitializeComponent(); //Start the Form.
            InitializePrimary();
        }

        public void InitializePrimary()
        {
            // Loads each channel's scale file that exists in the starting directory.
            SDD = new ControlStructure();
            // Opens the serial sessions and the DAQ; the input loop thread starts only if the DAQ
            // tasks were created.
            DIOH = new DataIOHandler(SDD);
            Operations = new Scratch4Operations(ref SDD, ref DIOH);

            // Names in Sensors order, so SelectedIndex is the channel number that
            // CalibrateButton_Click passes on.
            ChannelComboBox.Items.AddRange(Enum.GetNames(typeof(Sensors)));
            // Selecting index 0 keeps SelectedIndex from being -1 when Calibrate is pressed.
            ChannelComboBox.SelectedIndex = 0;

            // Halt and Clear Halt stay enabled while the machine is busy; the rest are locked.
            OperationButtons = Controls.OfType<Button>().Where(b => b != EmergencyHaltButton && b != ClearHaltButton).ToList();
            SDD.MachineBusyChanged += SDD_MachineBusyChanged;
            // These events are static, so they outlive this window unless Dispose removes the
            // handlers.
            Scratch4Operations.ScratchTestWithDataCollectionComplete += ShowTestResults;
            Scratch4Operations.WearIterationsUpdated += Scratch4Operations_WearIterationsUpdated;
            // Shows the state once at start, including whether the machine opened.
            ShowMachineState();
        }

        private double Number(TextBox Field)
        {
            return Convert.ToDouble(Field.Text);
        }

        /// <summary>
        /// Starts an operation, or says so where a parameter is not a number.
        /// </summary>
        private void Run(Action Operation)
        {
            // Fields are parsed while the operation's arguments are built, so a bad field means
            // the operation is never called. Only FormatException is caught; any other exception
            // passes to the caller.
            try
            {
                Operation();
            }
            catch (FormatException)
            {
                MessageBox.Show("Please only enter numbers into the parameter fields.");
            }
        }

        private void SDD_MachineBusyChanged(object sender, EventArgs e)
        {
            // BeginInvoke needs a window handle; an event raised before the handle exists is
            // dropped.
            if (IsHandleCreated)
            {
                // Posts the update and returns, so the thread that changed the busy state does not
                // wait for the window.
                BeginInvoke((MethodInvoker)ShowMachineState);
            }
        }

        private void ShowMachineState()
        {
            foreach (Button b in OperationButtons)
            {
                b.Enabled = !SDD.MachineBusy;
            }
            // For example, a busy machine whose DAQ or controller port did not open shows "Busy,
            // no machine".
            StatusLabel.Text = (SDD.MachineBusy ? "Busy" : "Ready") +
                (DIOH.MachineExists ? "" : ", no machine") +
                (Scratch4Operations.MachineIsInitialized ? ", load generator initialized" : "");
        }

        private void Scratch4Operations_WearIterationsUpdated(int steps_completed)
        {
            if (IsHandleCreated)
            {
                // The lambda captures steps_completed, so the posted update shows the count from
                // this event.
                BeginInvoke((MethodInvoker)(() => WearLabel.Text = "Wear strokes: " + steps_completed));
            }
        }

        /// <summary>
        /// Shows what the last test captured: its samples, their peak Z load and each depth buffer's points.
        /// </summary>
        private void ShowTestResults()
        {
            String Results;
            // The same lock ControlStructure holds while clearing and appending, so the input loop
            // cannot add samples while they are counted and searched.
            lock (SDD.DataCapture)
            {
                List<double> ZLoad = SDD.DataCapture[(int)Sensors.ZLoad];
                // Max throws on an empty list, so a test with no samples shows 0.
                Results = "Samples: " + ZLoad.Count + ", peak Z load: " + (ZLoad.Count > 0 ? ZLoad.Max() : 0).ToString("0.000");
            }
            // The depth buffers are read outside the lock, since DataCapture's lock does not cover
            // them.
            Results += "\r\nDepth points: " + BufferCounts(DIOH.HfDepth) + "\r\nNon-contact points: " + BufferCounts(DIOH.NonContactDepth);
            ResultsLabel.Text = Results;
        }

        private static String BufferCounts(DepthGauge Gauge)
        {
            // One "name count" entry for each buffer, such as "A 120, B 118"; no buffers give an
            // empty string.
            return String.Join(", ", Gauge.Buffers.Select(b => b.Key + " " + b.Value.Count));
        }
        #endregion

        #region ButtonHandlers
        private void RunScratchButton_Click(object sender, EventArgs e)
        {
            // MHC is truncated to an int; the other values are passed as doubles.
            Run(() => Operations.RunScratch(this, Number(StartLoadTextBox), Number(EndLoadTextBox), Number(LengthTextBox), Number(VelocityTextBox),
                Number(ProfileVelocityTextBox), (int)Number(MHCTextBox), Number(MRCTextBox), WithProfileCheckBox.Checked, Number(LeadInTextBox)));
        }

        private void RunProfileButton_Click(object sender, EventArgs e)
        {
            Run(() => Operations.RunProfile(this, Number(LengthTextBox), Number(LeadInTextBox), Number(ProfileVelocityTextBox)));
        }

        private void FakeScratchButton_Click(object sender, EventArgs e)
        {
            Run(() => Operations.FakeScratch(this, Number(StartLoadTextBox), Number(EndLoadTextBox), Number(LengthTextBox), Number(VelocityTextBox),
                (int)Number(MHCTextBox), Number(MRCTextBox), WithProfileCheckBox.Checked));
        }

        private void WearTestButton_Click(object sender, EventArgs e)
        {
            Run(() => Operations.RunWearTest(this, Number(StartLoadTextBox), Number(IterationsTextBox), Number(LengthTextBox), Number(HzTextBox)));
        }

        private void IndenterTestButton_Click(object sender, EventArgs e)
        {
            Run(() => Operations.RunIndenterTest(this, Number(StartLoadTextBox), (int)Number(RateTextBox), (int)Number(RepetitionsTextBox)));
        }

        private void TargetDepthTestButton_Click(object sender, EventArgs e)
        {
            Run(() => Operations.RunTargetDepthTest(this, Number(DepthTextBox), Number(VelocityTextBox), Number(LengthTextBox)));
        }

        private void ApplyLoadButton_Click(object sender, EventArgs e)
        {
            Run(() => Operations.ApplyLoad(this, Number(StartLoadTextBox), Number(LoadTimeTextBox)));
        }

        private void FindMHCButton_Click(object sender, EventArgs e)
        {
            // FindMHC answers when its run ends, so it is waited for off the window's thread, which
            // stays free for Emergency Halt, and this run's value shows then.
            Run(() =>
            {
                // All four fields are parsed on the window's thread, before the worker starts, so
                // a FormatException still reaches Run and the worker never reads the text boxes.
                double StartLoad = Number(StartLoadTextBox), EndLoad = Number(EndLoadTextBox), Velocity = Number(VelocityTextBox), Length = Number(LengthTextBox);
                new Thread(() =>
                {
                    double Mhc = Operations.FindMHC(StartLoad, EndLoad, Velocity, Length);
                    // Runs on the worker thread, so the label is set through BeginInvoke.
                    BeginInvoke((MethodInvoker)(() => MhcResultLabel.Text = "MHC: " + Mhc));
                }) { IsBackground = true }.Start();
            });
        }

        private void ZeroLoadGeneratorButton_Click(object sender, EventArgs e)
        {
            // No fields are read, so Run is not needed here and in the other reset and test
            // handlers.
            Operations.ZeroLoadGenerator(this);
        }

        private void ResetLoadGeneratorButton_Click(object sender, EventArgs e)
        {
            Operations.ResetLoadGenerator();
        }

        private void ResetMachineButton_Click(object sender, EventArgs e)
        {
            Operations.ResetMachine();
        }

        private void FullResetButton_Click(object sender, EventArgs e)
        {
            Operations.FullReset();
        }

        private void JogGeneratorHighButton_Click(object sender, EventArgs e)
        {
            // The generator jogs take an integer distance, so the field is truncated; the head
            // jogs below take doubles and the AMU factor.
            Run(() => Operations.JogGeneratorHigh((int)Number(JogDistanceTextBox)));
        }

        private void JogGeneratorLowButton_Click(object sender, EventArgs e)
        {
            Run(() => Operations.JogGeneratorLow((int)Number(JogDistanceTextBox)));
        }

        private void JogHeadLeftButton_Click(object sender, EventArgs e)
        {
            Run(() => Operations.JogHeadLeft(Number(JogDistanceTextBox), Number(VelocityTextBox), Number(AMUFactorTextBox)));
        }

        private void JogHeadRightButton_Click(object sender, EventArgs e)
        {
            Run(() => Operations.JogHeadRight(Number(JogDistanceTextBox), Number(VelocityTextBox), Number(AMUFactorTextBox)));
        }

        private void TestOpsButton_Click(object sender, EventArgs e)
        {
            Operations.TestOps(this);
        }

        private void CalibrateButton_Click(object sender, EventArgs e)
        {
            // The index is a Sensors value, and the scale file is named after that channel.
            int Channel = ChannelComboBox.SelectedIndex;
            // Shown modeless and owned by this window; it gets SDD by reference for the channel's
            // scale.
            new Calibrator(ref SDD, Channel, ControlStructure.ScaleFileName(Channel)).Show(this);
        }

        private void EmergencyHaltButton_Click(object sender, EventArgs e)
        {
            // Stays enabled while the machine is busy because it is left out of OperationButtons.
            Scratch4Primitive.EmergencyHalt("Primary: Emergency Halt button");
        }

        private void ClearHaltButton_Click(object sender, EventArgs e)
        {
            Scratch4Primitive.ClearEmergencyHalt();
        }
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the static event handlers so they no longer hold this window or run
                // after it closes.
                Scratch4Operations.ScratchTestWithDataCollectionComplete -= ShowTestResults;
                Scratch4Operations.WearIterationsUpdated -= Scratch4Operations_WearIterationsUpdated;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Runs whether or not disposing is set, so the base form always releases its own
            // resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: each control is added to Controls, where InitializePrimary finds the
        /// buttons, and each button's Click is wired to its handler here.
        /// </summary>
        private void InitializeComponent()
        {
            this.StartLoadLabel = new System.Windows.Forms.Label();
            this.StartLoadTextBox = new System.Windows.Forms.TextBox();
            this.EndLoadLabel = new System.Windows.Forms.Label();
            this.EndLoadTextBox = new System.Windows.Forms.TextBox();
            this.LengthLabel = new System.Windows.Forms.Label();
            this.LengthTextBox = new System.Windows.Forms.TextBox();
            this.VelocityLabel = new System.Windows.Forms.Label();
            this.VelocityTextBox = new System.Windows.Forms.TextBox();
            this.ProfileVelocityLabel = new System.Windows.Forms.Label();
            this.ProfileVelocityTextBox = new System.Windows.Forms.TextBox();
            this.MHCLabel = new System.Windows.Forms.Label();
            this.MHCTextBox = new System.Windows.Forms.TextBox();
            this.MRCLabel = new System.Windows.Forms.Label();
            this.MRCTextBox = new System.Windows.Forms.TextBox();
            this.LeadInLabel = new System.Windows.Forms.Label();
            this.LeadInTextBox = new System.Windows.Forms.TextBox();
            this.IterationsLabel = new System.Windows.Forms.Label();
            this.IterationsTextBox = new System.Windows.Forms.TextBox();
            this.HzLabel = new System.Windows.Forms.Label();
            this.HzTextBox = new System.Windows.Forms.TextBox();
            this.DepthLabel = new System.Windows.Forms.Label();
            this.DepthTextBox = new System.Windows.Forms.TextBox();
            this.RateLabel = new System.Windows.Forms.Label();
            this.RateTextBox = new System.Windows.Forms.TextBox();
            this.RepetitionsLabel = new System.Windows.Forms.Label();
            this.RepetitionsTextBox = new System.Windows.Forms.TextBox();
            this.LoadTimeLabel = new System.Windows.Forms.Label();
            this.LoadTimeTextBox = new System.Windows.Forms.TextBox();
            this.JogDistanceLabel = new System.Windows.Forms.Label();
            this.JogDistanceTextBox = new System.Windows.Forms.TextBox();
            this.AMUFactorLabel = new System.Windows.Forms.Label();
            this.AMUFactorTextBox = new System.Windows.Forms.TextBox();
            this.WithProfileCheckBox = new System.Windows.Forms.CheckBox();
            this.RunScratchButton = new System.Windows.Forms.Button();
            this.RunProfileButton = new System.Windows.Forms.Button();
            this.FakeScratchButton = new System.Windows.Forms.Button();
            this.WearTestButton = new System.Windows.Forms.Button();
            this.IndenterTestButton = new System.Windows.Forms.Button();
            this.TargetDepthTestButton = new System.Windows.Forms.Button();
            this.ApplyLoadButton = new System.Windows.Forms.Button();
            this.FindMHCButton = new System.Windows.Forms.Button();
            this.ZeroLoadGeneratorButton = new System.Windows.Forms.Button();
            this.ResetLoadGeneratorButton = new System.Windows.Forms.Button();
            this.ResetMachineButton = new System.Windows.Forms.Button();
            this.FullResetButton = new System.Windows.Forms.Button();
            this.JogGeneratorHighButton = new System.Windows.Forms.Button();
            this.JogGeneratorLowButton = new System.Windows.Forms.Button();
            this.JogHeadLeftButton = new System.Windows.Forms.Button();
            this.JogHeadRightButton = new System.Windows.Forms.Button();
            this.TestOpsButton = new System.Windows.Forms.Button();
            this.CalibrateButton = new System.Windows.Forms.Button();
            this.EmergencyHaltButton = new System.Windows.Forms.Button();
            this.ClearHaltButton = new System.Windows.Forms.Button();
            this.ChannelComboBox = new System.Windows.Forms.ComboBox();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.MhcResultLabel = new System.Windows.Forms.Label();
            this.WearLabel = new System.Windows.Forms.Label();
            this.ResultsLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // StartLoadLabel
            //
            this.StartLoadLabel.AutoSize = true;
            this.StartLoadLabel.Location = new System.Drawing.Point(12, 18);
            this.StartLoadLabel.Name = "StartLoadLabel";
            this.StartLoadLabel.TabIndex = 0;
            this.StartLoadLabel.Text = "Start / Test Load";
            //
            // StartLoadTextBox
            //
            this.StartLoadTextBox.Location = new System.Drawing.Point(120, 15);
            this.StartLoadTextBox.Name = "StartLoadTextBox";
            this.StartLoadTextBox.Size = new System.Drawing.Size(80, 20);
            this.StartLoadTextBox.TabIndex = 1;
            this.StartLoadTextBox.Text = "1";
            //
            // EndLoadLabel
            //
            this.EndLoadLabel.AutoSize = true;
            this.EndLoadLabel.Location = new System.Drawing.Point(12, 44);
            this.EndLoadLabel.Name = "EndLoadLabel";
            this.EndLoadLabel.TabIndex = 2;
            this.EndLoadLabel.Text = "End Load";
            //
            // EndLoadTextBox
            //
            this.EndLoadTextBox.Location = new System.Drawing.Point(120, 41);
            this.EndLoadTextBox.Name = "EndLoadTextBox";
            this.EndLoadTextBox.Size = new System.Drawing.Size(80, 20);
            this.EndLoadTextBox.TabIndex = 3;
            this.EndLoadTextBox.Text = "2";
            //
            // LengthLabel
            //
            this.LengthLabel.AutoSize = true;
            this.LengthLabel.Location = new System.Drawing.Point(12, 70);
            this.LengthLabel.Name = "LengthLabel";
            this.LengthLabel.TabIndex = 4;
            this.LengthLabel.Text = "Length (mm)";
            //
            // LengthTextBox
            //
            this.LengthTextBox.Location = new System.Drawing.Point(120, 67);
            this.LengthTextBox.Name = "LengthTextBox";
            this.LengthTextBox.Size = new System.Drawing.Size(80, 20);
            this.LengthTextBox.TabIndex = 5;
            this.LengthTextBox.Text = "5";
            //
            // VelocityLabel
            //
            this.VelocityLabel.AutoSize = true;
            this.VelocityLabel.Location = new System.Drawing.Point(12, 96);
            this.VelocityLabel.Name = "VelocityLabel";
            this.VelocityLabel.TabIndex = 6;
            this.VelocityLabel.Text = "Velocity (mm/s)";
            //
            // VelocityTextBox
            //
            this.VelocityTextBox.Location = new System.Drawing.Point(120, 93);
            this.VelocityTextBox.Name = "VelocityTextBox";
            this.VelocityTextBox.Size = new System.Drawing.Size(80, 20);
            this.VelocityTextBox.TabIndex = 7;
            this.VelocityTextBox.Text = "2";
            //
            // ProfileVelocityLabel
            //
            this.ProfileVelocityLabel.AutoSize = true;
            this.ProfileVelocityLabel.Location = new System.Drawing.Point(12, 122);
            this.ProfileVelocityLabel.Name = "ProfileVelocityLabel";
            this.ProfileVelocityLabel.TabIndex = 8;
            this.ProfileVelocityLabel.Text = "Profile Velocity";
            //
            // ProfileVelocityTextBox
            //
            this.ProfileVelocityTextBox.Location = new System.Drawing.Point(120, 119);
            this.ProfileVelocityTextBox.Name = "ProfileVelocityTextBox";
            this.ProfileVelocityTextBox.Size = new System.Drawing.Size(80, 20);
            this.ProfileVelocityTextBox.TabIndex = 9;
            this.ProfileVelocityTextBox.Text = "5";
            //
            // MHCLabel
            //
            this.MHCLabel.AutoSize = true;
            this.MHCLabel.Location = new System.Drawing.Point(12, 148);
            this.MHCLabel.Name = "MHCLabel";
            this.MHCLabel.TabIndex = 10;
            this.MHCLabel.Text = "MHC";
            //
            // MHCTextBox
            //
            this.MHCTextBox.Location = new System.Drawing.Point(120, 145);
            this.MHCTextBox.Name = "MHCTextBox";
            this.MHCTextBox.Size = new System.Drawing.Size(80, 20);
            this.MHCTextBox.TabIndex = 11;
            this.MHCTextBox.Text = "1000";
            //
            // MRCLabel
            //
            this.MRCLabel.AutoSize = true;
            this.MRCLabel.Location = new System.Drawing.Point(12, 174);
            this.MRCLabel.Name = "MRCLabel";
            this.MRCLabel.TabIndex = 12;
            this.MRCLabel.Text = "MRC";
            //
            // MRCTextBox
            //
            this.MRCTextBox.Location = new System.Drawing.Point(120, 171);
            this.MRCTextBox.Name = "MRCTextBox";
            this.MRCTextBox.Size = new System.Drawing.Size(80, 20);
            this.MRCTextBox.TabIndex = 13;
            this.MRCTextBox.Text = "1";
            //
            // LeadInLabel
            //
            this.LeadInLabel.AutoSize = true;
            this.LeadInLabel.Location = new System.Drawing.Point(12, 200);
            this.LeadInLabel.Name = "LeadInLabel";
            this.LeadInLabel.TabIndex = 14;
            this.LeadInLabel.Text = "Lead-in (mm)";
            //
            // LeadInTextBox
            //
            this.LeadInTextBox.Location = new System.Drawing.Point(120, 197);
            this.LeadInTextBox.Name = "LeadInTextBox";
            this.LeadInTextBox.Size = new System.Drawing.Size(80, 20);
            this.LeadInTextBox.TabIndex = 15;
            this.LeadInTextBox.Text = "1";
            //
            // IterationsLabel
            //
            this.IterationsLabel.AutoSize = true;
            this.IterationsLabel.Location = new System.Drawing.Point(12, 226);
            this.IterationsLabel.Name = "IterationsLabel";
            this.IterationsLabel.TabIndex = 16;
            this.IterationsLabel.Text = "Iterations";
            //
            // IterationsTextBox
            //
            this.IterationsTextBox.Location = new System.Drawing.Point(120, 223);
            this.IterationsTextBox.Name = "IterationsTextBox";
            this.IterationsTextBox.Size = new System.Drawing.Size(80, 20);
            this.IterationsTextBox.TabIndex = 17;
            this.IterationsTextBox.Text = "10";
            //
            // HzLabel
            //
            this.HzLabel.AutoSize = true;
            this.HzLabel.Location = new System.Drawing.Point(12, 252);
            this.HzLabel.Name = "HzLabel";
            this.HzLabel.TabIndex = 18;
            this.HzLabel.Text = "Hz";
            //
            // HzTextBox
            //
            this.HzTextBox.Location = new System.Drawing.Point(120, 249);
            this.HzTextBox.Name = "HzTextBox";
            this.HzTextBox.Size = new System.Drawing.Size(80, 20);
            this.HzTextBox.TabIndex = 19;
            this.HzTextBox.Text = "2";
            //
            // DepthLabel
            //
            this.DepthLabel.AutoSize = true;
            this.DepthLabel.Location = new System.Drawing.Point(12, 278);
            this.DepthLabel.Name = "DepthLabel";
            this.DepthLabel.TabIndex = 20;
            this.DepthLabel.Text = "Depth";
            //
            // DepthTextBox
            //
            this.DepthTextBox.Location = new System.Drawing.Point(120, 275);
            this.DepthTextBox.Name = "DepthTextBox";
            this.DepthTextBox.Size = new System.Drawing.Size(80, 20);
            this.DepthTextBox.TabIndex = 21;
            this.DepthTextBox.Text = "1";
            //
            // RateLabel
            //
            this.RateLabel.AutoSize = true;
            this.RateLabel.Location = new System.Drawing.Point(12, 304);
            this.RateLabel.Name = "RateLabel";
            this.RateLabel.TabIndex = 22;
            this.RateLabel.Text = "Rate";
            //
            // RateTextBox
            //
            this.RateTextBox.Location = new System.Drawing.Point(120, 301);
            this.RateTextBox.Name = "RateTextBox";
            this.RateTextBox.Size = new System.Drawing.Size(80, 20);
            this.RateTextBox.TabIndex = 23;
            this.RateTextBox.Text = "20";
            //
            // RepetitionsLabel
            //
            this.RepetitionsLabel.AutoSize = true;
            this.RepetitionsLabel.Location = new System.Drawing.Point(12, 330);
            this.RepetitionsLabel.Name = "RepetitionsLabel";
            this.RepetitionsLabel.TabIndex = 24;
            this.RepetitionsLabel.Text = "Repetitions";
            //
            // RepetitionsTextBox
            //
            this.RepetitionsTextBox.Location = new System.Drawing.Point(120, 327);
            this.RepetitionsTextBox.Name = "RepetitionsTextBox";
            this.RepetitionsTextBox.Size = new System.Drawing.Size(80, 20);
            this.RepetitionsTextBox.TabIndex = 25;
            this.RepetitionsTextBox.Text = "2";
            //
            // LoadTimeLabel
            //
            this.LoadTimeLabel.AutoSize = true;
            this.LoadTimeLabel.Location = new System.Drawing.Point(12, 356);
            this.LoadTimeLabel.Name = "LoadTimeLabel";
            this.LoadTimeLabel.TabIndex = 26;
            this.LoadTimeLabel.Text = "Load Time (s)";
            //
            // LoadTimeTextBox
            //
            this.LoadTimeTextBox.Location = new System.Drawing.Point(120, 353);
            this.LoadTimeTextBox.Name = "LoadTimeTextBox";
            this.LoadTimeTextBox.Size = new System.Drawing.Size(80, 20);
            this.LoadTimeTextBox.TabIndex = 27;
            this.LoadTimeTextBox.Text = "1";
            //
            // JogDistanceLabel
            //
            this.JogDistanceLabel.AutoSize = true;
            this.JogDistanceLabel.Location = new System.Drawing.Point(12, 382);
            this.JogDistanceLabel.Name = "JogDistanceLabel";
            this.JogDistanceLabel.TabIndex = 28;
            this.JogDistanceLabel.Text = "Jog Distance";
            //
            // JogDistanceTextBox
            //
            this.JogDistanceTextBox.Location = new System.Drawing.Point(120, 379);
            this.JogDistanceTextBox.Name = "JogDistanceTextBox";
            this.JogDistanceTextBox.Size = new System.Drawing.Size(80, 20);
            this.JogDistanceTextBox.TabIndex = 29;
            this.JogDistanceTextBox.Text = "5";
            //
            // AMUFactorLabel
            //
            this.AMUFactorLabel.AutoSize = true;
            this.AMUFactorLabel.Location = new System.Drawing.Point(12, 408);
            this.AMUFactorLabel.Name = "AMUFactorLabel";
            this.AMUFactorLabel.TabIndex = 30;
            this.AMUFactorLabel.Text = "AMU Factor";
            //
            // AMUFactorTextBox
            //
            this.AMUFactorTextBox.Location = new System.Drawing.Point(120, 405);
            this.AMUFactorTextBox.Name = "AMUFactorTextBox";
            this.AMUFactorTextBox.Size = new System.Drawing.Size(80, 20);
            this.AMUFactorTextBox.TabIndex = 31;
            this.AMUFactorTextBox.Text = "1";
            //
            // WithProfileCheckBox
            //
            this.WithProfileCheckBox.AutoSize = true;
            this.WithProfileCheckBox.Location = new System.Drawing.Point(120, 431);
            this.WithProfileCheckBox.Name = "WithProfileCheckBox";
            this.WithProfileCheckBox.TabIndex = 32;
            this.WithProfileCheckBox.Text = "With Profile";
            this.WithProfileCheckBox.UseVisualStyleBackColor = true;
            //
            // RunScratchButton
            //
            this.RunScratchButton.Location = new System.Drawing.Point(220, 12);
            this.RunScratchButton.Name = "RunScratchButton";
            this.RunScratchButton.Size = new System.Drawing.Size(125, 23);
            this.RunScratchButton.TabIndex = 33;
            this.RunScratchButton.Text = "Run Scratch";
            this.RunScratchButton.UseVisualStyleBackColor = true;
            this.RunScratchButton.Click += new System.EventHandler(this.RunScratchButton_Click);
            //
            // RunProfileButton
            //
            this.RunProfileButton.Location = new System.Drawing.Point(355, 12);
            this.RunProfileButton.Name = "RunProfileButton";
            this.RunProfileButton.Size = new System.Drawing.Size(125, 23);
            this.RunProfileButton.TabIndex = 34;
            this.RunProfileButton.Text = "Run Profile";
            this.RunProfileButton.UseVisualStyleBackColor = true;
            this.RunProfileButton.Click += new System.EventHandler(this.RunProfileButton_Click);
            //
            // FakeScratchButton
            //
            this.FakeScratchButton.Location = new System.Drawing.Point(220, 41);
            this.FakeScratchButton.Name = "FakeScratchButton";
            this.FakeScratchButton.Size = new System.Drawing.Size(125, 23);
            this.FakeScratchButton.TabIndex = 35;
            this.FakeScratchButton.Text = "Fake Scratch";
            this.FakeScratchButton.UseVisualStyleBackColor = true;
            this.FakeScratchButton.Click += new System.EventHandler(this.FakeScratchButton_Click);
            //
            // WearTestButton
            //
            this.WearTestButton.Location = new System.Drawing.Point(355, 41);
            this.WearTestButton.Name = "WearTestButton";
            this.WearTestButton.Size = new System.Drawing.Size(125, 23);
            this.WearTestButton.TabIndex = 36;
            this.WearTestButton.Text = "Wear Test";
            this.WearTestButton.UseVisualStyleBackColor = true;
            this.WearTestButton.Click += new System.EventHandler(this.WearTestButton_Click);
            //
            // IndenterTestButton
            //
            this.IndenterTestButton.Location = new System.Drawing.Point(220, 70);
            this.IndenterTestButton.Name = "IndenterTestButton";
            this.IndenterTestButton.Size = new System.Drawing.Size(125, 23);
            this.IndenterTestButton.TabIndex = 37;
            this.IndenterTestButton.Text = "Indenter Test";
            this.IndenterTestButton.UseVisualStyleBackColor = true;
            this.IndenterTestButton.Click += new System.EventHandler(this.IndenterTestButton_Click);
            //
            // TargetDepthTestButton
            //
            this.TargetDepthTestButton.Location = new System.Drawing.Point(355, 70);
            this.TargetDepthTestButton.Name = "TargetDepthTestButton";
            this.TargetDepthTestButton.Size = new System.Drawing.Size(125, 23);
            this.TargetDepthTestButton.TabIndex = 38;
            this.TargetDepthTestButton.Text = "Target Depth Test";
            this.TargetDepthTestButton.UseVisualStyleBackColor = true;
            this.TargetDepthTestButton.Click += new System.EventHandler(this.TargetDepthTestButton_Click);
            //
            // ApplyLoadButton
            //
            this.ApplyLoadButton.Location = new System.Drawing.Point(220, 99);
            this.ApplyLoadButton.Name = "ApplyLoadButton";
            this.ApplyLoadButton.Size = new System.Drawing.Size(125, 23);
            this.ApplyLoadButton.TabIndex = 39;
            this.ApplyLoadButton.Text = "Apply Load";
            this.ApplyLoadButton.UseVisualStyleBackColor = true;
            this.ApplyLoadButton.Click += new System.EventHandler(this.ApplyLoadButton_Click);
            //
            // FindMHCButton
            //
            this.FindMHCButton.Location = new System.Drawing.Point(355, 99);
            this.FindMHCButton.Name = "FindMHCButton";
            this.FindMHCButton.Size = new System.Drawing.Size(125, 23);
            this.FindMHCButton.TabIndex = 40;
            this.FindMHCButton.Text = "Find MHC";
            this.FindMHCButton.UseVisualStyleBackColor = true;
            this.FindMHCButton.Click += new System.EventHandler(this.FindMHCButton_Click);
            //
            // ZeroLoadGeneratorButton
            //
            this.ZeroLoadGeneratorButton.Location = new System.Drawing.Point(220, 128);
            this.ZeroLoadGeneratorButton.Name = "ZeroLoadGeneratorButton";
            this.ZeroLoadGeneratorButton.Size = new System.Drawing.Size(125, 23);
            this.ZeroLoadGeneratorButton.TabIndex = 41;
            this.ZeroLoadGeneratorButton.Text = "Zero Load Generator";
            this.ZeroLoadGeneratorButton.UseVisualStyleBackColor = true;
            this.ZeroLoadGeneratorButton.Click += new System.EventHandler(this.ZeroLoadGeneratorButton_Click);
            //
            // ResetLoadGeneratorButton
            //
            this.ResetLoadGeneratorButton.Location = new System.Drawing.Point(355, 128);
            this.ResetLoadGeneratorButton.Name = "ResetLoadGeneratorButton";
            this.ResetLoadGeneratorButton.Size = new System.Drawing.Size(125, 23);
            this.ResetLoadGeneratorButton.TabIndex = 42;
            this.ResetLoadGeneratorButton.Text = "Reset Load Generator";
            this.ResetLoadGeneratorButton.UseVisualStyleBackColor = true;
            this.ResetLoadGeneratorButton.Click += new System.EventHandler(this.ResetLoadGeneratorButton_Click);
            //
            // ResetMachineButton
            //
            this.ResetMachineButton.Location = new System.Drawing.Point(220, 157);
            this.ResetMachineButton.Name = "ResetMachineButton";
            this.ResetMachineButton.Size = new System.Drawing.Size(125, 23);
            this.ResetMachineButton.TabIndex = 43;
            this.ResetMachineButton.Text = "Reset Machine";
            this.ResetMachineButton.UseVisualStyleBackColor = true;
            this.ResetMachineButton.Click += new System.EventHandler(this.ResetMachineButton_Click);
            //
            // FullResetButton
            //
            this.FullResetButton.Location = new System.Drawing.Point(355, 157);
            this.FullResetButton.Name = "FullResetButton";
            this.FullResetButton.Size = new System.Drawing.Size(125, 23);
            this.FullResetButton.TabIndex = 44;
            this.FullResetButton.Text = "Full Reset";
            this.FullResetButton.UseVisualStyleBackColor = true;
            this.FullResetButton.Click += new System.EventHandler(this.FullResetButton_Click);
            //
            // JogGeneratorHighButton
            //
            this.JogGeneratorHighButton.Location = new System.Drawing.Point(220, 186);
            this.JogGeneratorHighButton.Name = "JogGeneratorHighButton";
            this.JogGeneratorHighButton.Size = new System.Drawing.Size(125, 23);
            this.JogGeneratorHighButton.TabIndex = 45;
            this.JogGeneratorHighButton.Text = "Jog Generator High";
            this.JogGeneratorHighButton.UseVisualStyleBackColor = true;
            this.JogGeneratorHighButton.Click += new System.EventHandler(this.JogGeneratorHighButton_Click);
            //
            // JogGeneratorLowButton
            //
            this.JogGeneratorLowButton.Location = new System.Drawing.Point(355, 186);
            this.JogGeneratorLowButton.Name = "JogGeneratorLowButton";
            this.JogGeneratorLowButton.Size = new System.Drawing.Size(125, 23);
            this.JogGeneratorLowButton.TabIndex = 46;
            this.JogGeneratorLowButton.Text = "Jog Generator Low";
            this.JogGeneratorLowButton.UseVisualStyleBackColor = true;
            this.JogGeneratorLowButton.Click += new System.EventHandler(this.JogGeneratorLowButton_Click);
            //
            // JogHeadLeftButton
            //
            this.JogHeadLeftButton.Location = new System.Drawing.Point(220, 215);
            this.JogHeadLeftButton.Name = "JogHeadLeftButton";
            this.JogHeadLeftButton.Size = new System.Drawing.Size(125, 23);
            this.JogHeadLeftButton.TabIndex = 47;
            this.JogHeadLeftButton.Text = "Jog Head Left";
            this.JogHeadLeftButton.UseVisualStyleBackColor = true;
            this.JogHeadLeftButton.Click += new System.EventHandler(this.JogHeadLeftButton_Click);
            //
            // JogHeadRightButton
            //
            this.JogHeadRightButton.Location = new System.Drawing.Point(355, 215);
            this.JogHeadRightButton.Name = "JogHeadRightButton";
            this.JogHeadRightButton.Size = new System.Drawing.Size(125, 23);
            this.JogHeadRightButton.TabIndex = 48;
            this.JogHeadRightButton.Text = "Jog Head Right";
            this.JogHeadRightButton.UseVisualStyleBackColor = true;
            this.JogHeadRightButton.Click += new System.EventHandler(this.JogHeadRightButton_Click);
            //
            // TestOpsButton
            //
            this.TestOpsButton.Location = new System.Drawing.Point(220, 244);
            this.TestOpsButton.Name = "TestOpsButton";
            this.TestOpsButton.Size = new System.Drawing.Size(125, 23);
            this.TestOpsButton.TabIndex = 49;
            this.TestOpsButton.Text = "Test Ops";
            this.TestOpsButton.UseVisualStyleBackColor = true;
            this.TestOpsButton.Click += new System.EventHandler(this.TestOpsButton_Click);
            //
            // CalibrateButton
            //
            this.CalibrateButton.Location = new System.Drawing.Point(355, 244);
            this.CalibrateButton.Name = "CalibrateButton";
            this.CalibrateButton.Size = new System.Drawing.Size(125, 23);
            this.CalibrateButton.TabIndex = 50;
            this.CalibrateButton.Text = "Calibrate";
            this.CalibrateButton.UseVisualStyleBackColor = true;
            this.CalibrateButton.Click += new System.EventHandler(this.CalibrateButton_Click);
            //
            // EmergencyHaltButton
            //
            this.EmergencyHaltButton.Location = new System.Drawing.Point(220, 273);
            this.EmergencyHaltButton.Name = "EmergencyHaltButton";
            this.EmergencyHaltButton.Size = new System.Drawing.Size(125, 23);
            this.EmergencyHaltButton.TabIndex = 51;
            this.EmergencyHaltButton.Text = "Emergency Halt";
            this.EmergencyHaltButton.UseVisualStyleBackColor = true;
            this.EmergencyHaltButton.Click += new System.EventHandler(this.EmergencyHaltButton_Click);
            //
            // ClearHaltButton
            //
            this.ClearHaltButton.Location = new System.Drawing.Point(355, 273);
            this.ClearHaltButton.Name = "ClearHaltButton";
            this.ClearHaltButton.Size = new System.Drawing.Size(125, 23);
            this.ClearHaltButton.TabIndex = 52;
            this.ClearHaltButton.Text = "Clear Halt";
            this.ClearHaltButton.UseVisualStyleBackColor = true;
            this.ClearHaltButton.Click += new System.EventHandler(this.ClearHaltButton_Click);
            //
            // ChannelComboBox
            //
            this.ChannelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ChannelComboBox.Location = new System.Drawing.Point(495, 245);
            this.ChannelComboBox.Name = "ChannelComboBox";
            this.ChannelComboBox.Size = new System.Drawing.Size(125, 21);
            this.ChannelComboBox.TabIndex = 53;
            //
            // StatusLabel
            //
            this.StatusLabel.Location = new System.Drawing.Point(220, 320);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(400, 13);
            this.StatusLabel.TabIndex = 54;
            this.StatusLabel.Text = "Ready";
            //
            // MhcResultLabel
            //
            this.MhcResultLabel.Location = new System.Drawing.Point(220, 345);
            this.MhcResultLabel.Name = "MhcResultLabel";
            this.MhcResultLabel.Size = new System.Drawing.Size(400, 13);
            this.MhcResultLabel.TabIndex = 55;
            this.MhcResultLabel.Text = "MHC:";
            //
            // WearLabel
            //
            this.WearLabel.Location = new System.Drawing.Point(220, 370);
            this.WearLabel.Name = "WearLabel";
            this.WearLabel.Size = new System.Drawing.Size(400, 13);
            this.WearLabel.TabIndex = 56;
            this.WearLabel.Text = "Wear strokes: 0";
            //
            // ResultsLabel
            //
            this.ResultsLabel.Location = new System.Drawing.Point(220, 395);
            this.ResultsLabel.Name = "ResultsLabel";
            this.ResultsLabel.Size = new System.Drawing.Size(400, 60);
            this.ResultsLabel.TabIndex = 57;
            this.ResultsLabel.Text = "No test data yet.";
            //
            // Primary
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 470);
            this.Controls.Add(this.StartLoadLabel);
            this.Controls.Add(this.StartLoadTextBox);
            this.Controls.Add(this.EndLoadLabel);
            this.Controls.Add(this.EndLoadTextBox);
            this.Controls.Add(this.LengthLabel);
            this.Controls.Add(this.LengthTextBox);
            this.Controls.Add(this.VelocityLabel);
            this.Controls.Add(this.VelocityTextBox);
            this.Controls.Add(this.ProfileVelocityLabel);
            this.Controls.Add(this.ProfileVelocityTextBox);
            this.Controls.Add(this.MHCLabel);
            this.Controls.Add(this.MHCTextBox);
            this.Controls.Add(this.MRCLabel);
            this.Controls.Add(this.MRCTextBox);
            this.Controls.Add(this.LeadInLabel);
            this.Controls.Add(this.LeadInTextBox);
            this.Controls.Add(this.IterationsLabel);
            this.Controls.Add(this.IterationsTextBox);
            this.Controls.Add(this.HzLabel);
            this.Controls.Add(this.HzTextBox);
            this.Controls.Add(this.DepthLabel);
            this.Controls.Add(this.DepthTextBox);
            this.Controls.Add(this.RateLabel);
            this.Controls.Add(this.RateTextBox);
            this.Controls.Add(this.RepetitionsLabel);
            this.Controls.Add(this.RepetitionsTextBox);
            this.Controls.Add(this.LoadTimeLabel);
            this.Controls.Add(this.LoadTimeTextBox);
            this.Controls.Add(this.JogDistanceLabel);
            this.Controls.Add(this.JogDistanceTextBox);
            this.Controls.Add(this.AMUFactorLabel);
            this.Controls.Add(this.AMUFactorTextBox);
            this.Controls.Add(this.WithProfileCheckBox);
            this.Controls.Add(this.RunScratchButton);
            this.Controls.Add(this.RunProfileButton);
            this.Controls.Add(this.FakeScratchButton);
            this.Controls.Add(this.WearTestButton);
            this.Controls.Add(this.IndenterTestButton);
            this.Controls.Add(this.TargetDepthTestButton);
            this.Controls.Add(this.ApplyLoadButton);
            this.Controls.Add(this.FindMHCButton);
            this.Controls.Add(this.ZeroLoadGeneratorButton);
            this.Controls.Add(this.ResetLoadGeneratorButton);
            this.Controls.Add(this.ResetMachineButton);
            this.Controls.Add(this.FullResetButton);
            this.Controls.Add(this.JogGeneratorHighButton);
            this.Controls.Add(this.JogGeneratorLowButton);
            this.Controls.Add(this.JogHeadLeftButton);
            this.Controls.Add(this.JogHeadRightButton);
            this.Controls.Add(this.TestOpsButton);
            this.Controls.Add(this.CalibrateButton);
            this.Controls.Add(this.EmergencyHaltButton);
            this.Controls.Add(this.ClearHaltButton);
            this.Controls.Add(this.ChannelComboBox);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.MhcResultLabel);
            this.Controls.Add(this.WearLabel);
            this.Controls.Add(this.ResultsLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "Primary";
            this.Text = "Scratch Operating Software";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
