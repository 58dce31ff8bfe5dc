/*
 * Windows Forms window that builds a calibration scale for one acquisition channel. It loads a
 * saved SensorScale from the working directory, or starts an empty one. The user samples the
 * channel through ControlStructure, pairs that reading with a known value, and collects the pairs
 * in ReadingsGrid. With two or more readings, Create Scale has the scale process them into rows
 * shown in ScaleGrid, and Commit hands the scale to ControlStructure for this channel. ClearMode
 * is shared by the grid refresh, Dispose and the row-removal handler, so rows removed by code
 * never delete entries from SScale.Readings.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using NationalInstruments;
using NationalInstruments.DAQmx;

namespace ScratchOperatingSoftware
{
    public class Calibrator : System.Windows.Forms.Form
    {
        //Data Members
        public SensorScale SScale;
        /// <summary>
        /// Shared ControlStructure: it supplies averaged samples for Channel, holds the per-channel
        /// Scales list and performs the commit.
        /// </summary>
        public ControlStructure SDD;
        public int Channel;
        /// <summary>
        /// True only while code is removing grid rows; ReadingsGrid_RowsRemoved then leaves
        /// SScale.Readings untouched.
        /// </summary>
        private bool ClearMode = false;
        /// <summary>
        /// Appended directly to SDD.OriginalWorkingDirectory with no separator in between, so it
        /// must carry any separator the path needs.
        /// </summary>
        private String ScaleFileName;

        //Designer components
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.Label ReadingLabel;
        public System.Windows.Forms.Label ValueLabel;
        private System.Windows.Forms.TextBox ReadingTextBox;
        private System.Windows.Forms.TextBox ValueTextBox;
        private System.Windows.Forms.DataGridView ReadingsGrid;
        private System.Windows.Forms.Button AddReadingButton;
        private System.Windows.Forms.DataGridView ScaleGrid;
        private System.Windows.Forms.Button CreateScaleButton;
        private System.Windows.Forms.Button TakeSampleButton;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem commitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetCalibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

        #region Calibrator Methods
        public Calibrator(ref ControlStructure rSDD, int Channel, String ScaleFileName)
        {
            //Constructor for the Calibrator class. Simply setup and then begin.
            this.SDD = rSDD; //Reference to the ControlStructure Class
            this.Channel = Channel; //The channel that this instance of the window works with.
            this.ScaleFileName = ScaleFileName;
            // Must run before InitializeCalibrator, which uses the grids, buttons and text boxes
            // created here.
            InitializeComponent(); //Start the Form.
            //Initialize variables and components outside of InitializeComponent.
            InitializeCalibrator();
        }

        /// <summary>
        /// Runs at construction and again from Reset Calibration, so any unsaved edits are replaced
        /// by the file's contents or by an empty scale.
        /// </summary>
        public void InitializeCalibrator()
        {
            ReadingsGrid.ColumnCount = 2; //Two Columns: One for Value, one for Reading.

            //Create headers for the columns.
            ReadingsGrid.Columns[0].Name = "Value";
            ReadingsGrid.Columns[1].Name = "Reading";

            //Bind the Grid to events to allow editing of fields. Reset Calibration runs this
            //again, so each handler is unbound first to stay bound once.
            ReadingsGrid.RowsRemoved -= ReadingsGrid_RowsRemoved;
            ReadingsGrid.RowsRemoved += ReadingsGrid_RowsRemoved;
            ReadingsGrid.CellEndEdit -= ReadingsGrid_CellEndEdit;
            ReadingsGrid.CellEndEdit += ReadingsGrid_CellEndEdit;

            //Set the number of columns and create headers for the scale grid.
            ScaleGrid.ColumnCount = 5;
            ScaleGrid.Columns[0].Name = "Value Low";
            ScaleGrid.Columns[1].Name = "Reading Low";
            ScaleGrid.Columns[2].Name = "Value High";
            ScaleGrid.Columns[3].Name = "Reading High";
            ScaleGrid.Columns[4].Name = "m";

            //Make the column widths uniform and wide enough to not clip the heading.
            ScaleGrid.Columns[0].Width = 90;
            ScaleGrid.Columns[1].Width = 95;
            ScaleGrid.Columns[2].Width = 90;
            ScaleGrid.Columns[3].Width = 95;
            ScaleGrid.Columns[4].Width = 60;

            //Open a serializer (helper class that can save and load scales).
            ScaleSerializer ss = new ScaleSerializer();

            //Check to see if a scale for this channel exists.
            if (File.Exists(SDD.OriginalWorkingDirectory + ScaleFileName))
            {
                SScale = ss.DeSerializeObject(SDD.OriginalWorkingDirectory + ScaleFileName);
                // Create Scale needs at least two readings; for example, a file holding 2 readings
                // enables it. AddReading and the row-removal handler apply the same threshold.
                if (SScale.Readings.Count() > 1)
                {
                    CreateScaleButton.Enabled = true;
                }
                UpdateReadingsGrid();
                UpdateScaleGrid();
            }
            else
            {
                //Create a scale, and empty the grids of any readings shown before.
                SScale = new SensorScale();
                CreateScaleButton.Enabled = false;
                UpdateReadingsGrid();
                UpdateScaleGrid();
            }

            ReadingTextBox.Text = "0";
            ValueTextBox.Text = "0";

            // Removing before adding keeps exactly one subscription after repeated resets;
            // removing a handler that is not attached does nothing.
            KeyPress -= Calibrator_KeyPress;
            KeyPress += Calibrator_KeyPress;

            ReadingTextBox.Leave -= new EventHandler(ReadingTextBox_Leave);
            ReadingTextBox.Leave += new EventHandler(ReadingTextBox_Leave);
            ValueTextBox.Leave -= new EventHandler(ValueTextBox_Leave);
            ValueTextBox.Leave += new EventHandler(ValueTextBox_Leave);
        }

        /// <summary>
        /// The parsed number is discarded; parsing only checks the text. Text that fails to parse,
        /// including an empty box, is reset to "0".
        /// </summary>
        private void ValueTextBox_Leave(object sender, EventArgs e)
        {
            try
            {
                Convert.ToDouble(ValueTextBox.Text);
            }
            catch
            {
                ValueTextBox.Text = "0";
            }
        }

        private void ReadingTextBox_Leave(object sender, EventArgs e)
        {
            try
            {
                Convert.ToDouble(ReadingTextBox.Text);
            }
            catch
            {
                ReadingTextBox.Text = "0";
            }
        }

        public void Calibrator_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Esc reaches the form even while a text
            // box or grid has focus.
            if (e.KeyChar == (char)27) //27 == Esc.
            {
                Close();
            }
        }
        /// <summary>
        /// Grid row and column indices map straight onto SScale.Readings[row][column], with column
        /// 0 as value and 1 as reading. This holds because UpdateReadingsGrid adds rows in list
        /// order.
        /// </summary>
        public void ReadingsGrid_CellEndEdit(Object sender, DataGridViewCellEventArgs e)
        {
            if (sender == ReadingsGrid)
            {
                try
                {
                    double value = Convert.ToDouble(ReadingsGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
                    //The scale was altered in the Readings Grid, update it in the internal list.
                    SScale.Readings[e.RowIndex][e.ColumnIndex] = value;
                }
                catch
                {
                    //The value was not a double, so restore the old value.
                    ReadingsGrid[e.ColumnIndex, e.RowIndex].Value = SScale.Readings[e.RowIndex][e.ColumnIndex].ToString();
                }
            }
        }

        public void ReadingsGrid_RowsRemoved(Object sender, DataGridViewRowsRemovedEventArgs e)
        {
            //A Row was removed from the grid (either by deleting in the grid or by clearing the grid).
            //This is where dynamic updating on the grid happens.
            if (sender == ReadingsGrid && !ClearMode) //Make sure it has to do with the grid and that we aren't clearing it.
            {
                // Grid and list stay aligned, so the removed row's index is also the reading's
                // position in the list.
                SScale.Readings.RemoveAt(e.RowIndex); //Remove the scale reading from the list.
                // Dropping below two readings disables Create Scale, matching the check used on
                // load and when adding.
                if (SScale.Readings.Count() < 2)
                {
                    CreateScaleButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid from SScale.Readings. ClearMode surrounds Rows.Clear so RowsRemoved
        /// does not delete the readings about to be redrawn.
        /// </summary>
        private void UpdateReadingsGrid()
        {
            //Clear the grid.
            ClearMode = true;
            ReadingsGrid.Rows.Clear();
            ClearMode = false; //Now rows can be added and altered.
            for (int i = 0; i < SScale.Readings.Count; i++)
            {
                var row = new string[] { SScale.Readings[i][0].ToString(), SScale.Readings[i][1].ToString() };
                ReadingsGrid.Rows.Add(row);
            }

        }

        /// <summary>
        /// ScaleGrid has no RowsRemoved handler, so clearing it needs no ClearMode guard.
        /// </summary>
        private void UpdateScaleGrid()
        {
            //Clear the grid.
            ScaleGrid.Rows.Clear();
            for (int i = 0; i < SScale.Scale.Count; i++)
            {
                // Each number is shown with three decimals; for example, 1.23456 is displayed as
                // "1.235".
                var row = new string[] {String.Format("{0:0.000}",SScale.Scale[i].X1),
                                        String.Format("{0:0.000}",SScale.Scale[i].Y1),
                                        String.Format("{0:0.000}",SScale.Scale[i].X2),
                                        String.Format("{0:0.000}",SScale.Scale[i].Y2),
                                        String.Format("{0:0.000}",SScale.Scale[i].m)
                                       };
                ScaleGrid.Rows.Add(row);
            }
        }
        #endregion

        #region KeyboardHandler
        private void AddReadingButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Any text that fails to convert throws here, before AddReading runs, and the
                // message box is shown instead.
                SScale.AddReading(Convert.ToDouble(ReadingTextBox.Text), Convert.ToDouble(ValueTextBox.Text));
                UpdateReadingsGrid();
                if (SScale.Readings.Count > 1)
                {
                    CreateScaleButton.Enabled = true;
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Please only enter numbers into Reading and Value fields.");
            }
            finally
            {
                // Runs on success and failure alike. Both boxes are emptied and Add is disabled,
                // so the next pair needs a fresh sample.
                ReadingTextBox.Text = "";
                ValueTextBox.Text = "";
                AddReadingButton.Enabled = false;
            }
        }

        private void CreateScaleButton_Click(object sender, EventArgs e)
        {
            // Old scale rows are emptied before Process runs, and the grid is then redrawn from
            // whatever Process leaves in SScale.Scale.
            SScale.Scale.Clear();
            SScale.Process();
            UpdateScaleGrid();
        }

        private void ScaleGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void Calibrator_Load(object sender, EventArgs e)
        {

        }

        private void TakeSampleButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Input controls are disabled while the blocking sample runs, so no reading can be
                // added or processed in the meantime.
                ReadingTextBox.Enabled = false;
                ValueTextBox.Enabled = false;
                TakeSampleButton.Enabled = false;
                AddReadingButton.Enabled = false;
                CreateScaleButton.Enabled = false;
                Cursor.Current = Cursors.WaitCursor;
                // Averages 3500 samples from this window's channel; the result is shown with five
                // decimals, e.g. 0.1234567 becomes "0.12346".
                double Sample = SDD.AverageSamples(3500, Channel);
                ReadingTextBox.Text = String.Format("{0:0.00000}", Sample);
                // ReadingTextBox stays disabled, so a reading can only come from a sample.
                ValueTextBox.Enabled = true;
                TakeSampleButton.Enabled = true;
                AddReadingButton.Enabled = true;
                Cursor.Current = Cursors.Default;
                AddReadingButton.Enabled = true;
            }
            catch (Exception ee)
            {
                // On failure only the Sample button is re-enabled, so the user must sample again
                // before a reading can be added.
                DebugConsole.WriteLine(ee.ToString());
                TakeSampleButton.Enabled = true;
                Cursor.Current = Cursors.Default;
                MessageBox.Show(ee.ToString());
            }
        }

        private void commitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Scaled is set on the channel's entry before CommitScale is called for that channel.
            SDD.Scales[Channel] = SScale;
            SDD.Scales[Channel].Scaled = true;
            SDD.CommitScale(Channel);
        }

        private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clears only the in-memory scale, then redraws both grids from it; nothing is written
            // to the scale file here.
            SScale.Clear();
            UpdateReadingsGrid();
            UpdateScaleGrid();
            CreateScaleButton.Enabled = false;
        }

        private void ReadingTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        private void ValueTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void resetCalibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reloads from the scale file, or starts an empty scale if no file exists, discarding
            // in-memory changes.
            InitializeCalibrator();
        }
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            // Disposing the grid removes its rows, which must leave SScale.Readings intact.
            ClearMode = true;
            // ClearMode is never reset here, so any row removals during teardown leave
            // SScale.Readings as it was.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the designer layout. ReadingTextBox, AddReadingButton and CreateScaleButton start
        /// disabled, ScaleGrid is disabled as a display-only view, and neither grid lets the user
        /// add rows.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle alternatingStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Calibrator));
            this.ReadingLabel = new System.Windows.Forms.Label();
            this.ValueLabel = new System.Windows.Forms.Label();
            this.ReadingTextBox = new System.Windows.Forms.TextBox();
            this.ValueTextBox = new System.Windows.Forms.TextBox();
            this.ReadingsGrid = new System.Windows.Forms.DataGridView();
            this.AddReadingButton = new System.Windows.Forms.Button();
            this.ScaleGrid = new System.Windows.Forms.DataGridView();
            this.CreateScaleButton = new System.Windows.Forms.Button();
            this.TakeSampleButton = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.calibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetCalibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.ReadingsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScaleGrid)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // ReadingLabel
            //
            this.ReadingLabel.AutoSize = true;
            this.ReadingLabel.Location = new System.Drawing.Point(14, 80);
            this.ReadingLabel.Name = "ReadingLabel";
            this.ReadingLabel.Size = new System.Drawing.Size(47, 13);
            this.ReadingLabel.TabIndex = 0;
            this.ReadingLabel.Text = "Reading";
            //
            // ValueLabel
            //
            this.ValueLabel.AutoSize = true;
            this.ValueLabel.Location = new System.Drawing.Point(14, 106);
            this.ValueLabel.Name = "ValueLabel";
            this.ValueLabel.Size = new System.Drawing.Size(34, 13);
            this.ValueLabel.TabIndex = 1;
            this.ValueLabel.Text = "Value";
            //
            // ReadingTextBox
            //
            this.ReadingTextBox.Enabled = false;
            this.ReadingTextBox.Location = new System.Drawing.Point(82, 80);
            this.ReadingTextBox.Name = "ReadingTextBox";
            this.ReadingTextBox.Size = new System.Drawing.Size(100, 20);
            this.ReadingTextBox.TabIndex = 2;
            this.ReadingTextBox.TextChanged += new System.EventHandler(this.ReadingTextBox_TextChanged);
            //
            // ValueTextBox
            //
            this.ValueTextBox.Location = new System.Drawing.Point(82, 106);
            this.ValueTextBox.Name = "ValueTextBox";
            this.ValueTextBox.Size = new System.Drawing.Size(100, 20);
            this.ValueTextBox.TabIndex = 3;
            this.ValueTextBox.TextChanged += new System.EventHandler(this.ValueTextBox_TextChanged);
            //
            // ReadingsGrid
            //
            this.ReadingsGrid.AllowUserToAddRows = false;
            this.ReadingsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReadingsGrid.Location = new System.Drawing.Point(188, 51);
            this.ReadingsGrid.Name = "ReadingsGrid";
            this.ReadingsGrid.Size = new System.Drawing.Size(257, 250);
            this.ReadingsGrid.TabIndex = 4;
            //
            // AddReadingButton
            //
            this.AddReadingButton.Enabled = false;
            this.AddReadingButton.Location = new System.Drawing.Point(82, 133);
            this.AddReadingButton.Name = "AddReadingButton";
            this.AddReadingButton.Size = new System.Drawing.Size(99, 23);
            this.AddReadingButton.TabIndex = 5;
            this.AddReadingButton.Text = "Add Reading";
            this.AddReadingButton.UseVisualStyleBackColor = true;
            this.AddReadingButton.Click += new System.EventHandler(this.AddReadingButton_Click);
            //
            // ScaleGrid
            //
            this.ScaleGrid.AllowUserToAddRows = false;
            this.ScaleGrid.AllowUserToDeleteRows = false;
            alternatingStyle.BackColor = System.Drawing.Color.LightSkyBlue;
            alternatingStyle.Format = "E2";
            alternatingStyle.NullValue = null;
            this.ScaleGrid.AlternatingRowsDefaultCellStyle = alternatingStyle;
            this.ScaleGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ScaleGrid.Enabled = false;
            this.ScaleGrid.Location = new System.Drawing.Point(451, 51);
            this.ScaleGrid.Name = "ScaleGrid";
            this.ScaleGrid.Size = new System.Drawing.Size(461, 250);
            this.ScaleGrid.TabIndex = 6;
            this.ScaleGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ScaleGrid_CellContentClick);
            //
            // CreateScaleButton
            //
            this.CreateScaleButton.Enabled = false;
            this.CreateScaleButton.Location = new System.Drawing.Point(82, 162);
            this.CreateScaleButton.Name = "CreateScaleButton";
            this.CreateScaleButton.Size = new System.Drawing.Size(99, 23);
            this.CreateScaleButton.TabIndex = 7;
            this.CreateScaleButton.Text = "Create Scale";
            this.CreateScaleButton.UseVisualStyleBackColor = true;
            this.CreateScaleButton.Click += new System.EventHandler(this.CreateScaleButton_Click);
            //
            // TakeSampleButton
            //
            this.TakeSampleButton.Location = new System.Drawing.Point(81, 51);
            this.TakeSampleButton.Name = "TakeSampleButton";
            this.TakeSampleButton.Size = new System.Drawing.Size(101, 23);
            this.TakeSampleButton.TabIndex = 10;
            this.TakeSampleButton.Text = "Sample";
            this.TakeSampleButton.UseVisualStyleBackColor = true;
            this.TakeSampleButton.Click += new System.EventHandler(this.TakeSampleButton_Click);
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calibrationToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(924, 24);
            this.menuStrip1.TabIndex = 13;
            this.menuStrip1.Text = "menuStrip1";
            //
            // calibrationToolStripMenuItem
            //
            this.calibrationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.commitToolStripMenuItem,
            this.clearAllToolStripMenuItem,
            this.resetCalibrationToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.calibrationToolStripMenuItem.Name = "calibrationToolStripMenuItem";
            this.calibrationToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C;
            this.calibrationToolStripMenuItem.Size = new System.Drawing.Size(77, 20);
            this.calibrationToolStripMenuItem.Text = "&Calibration";
            //
            // commitToolStripMenuItem
            //
            this.commitToolStripMenuItem.Name = "commitToolStripMenuItem";
            this.commitToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M;
            this.commitToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.commitToolStripMenuItem.Text = "Co&mmit";
            this.commitToolStripMenuItem.Click += new System.EventHandler(this.commitToolStripMenuItem_Click);
            //
            // clearAllToolStripMenuItem
            //
            this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
            this.clearAllToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L;
            this.clearAllToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.clearAllToolStripMenuItem.Text = "C&lear All";
            this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
            //
            // resetCalibrationToolStripMenuItem
            //
            this.resetCalibrationToolStripMenuItem.Name = "resetCalibrationToolStripMenuItem";
            this.resetCalibrationToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R;
            this.resetCalibrationToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.resetCalibrationToolStripMenuItem.Text = "&Reset Calibration";
            this.resetCalibrationToolStripMenuItem.Click += new System.EventHandler(this.resetCalibrationToolStripMenuItem_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(201, 6);
            //
            // exitToolStripMenuItem
            //
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X;
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            //
            // Calibrator
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(924, 308);
            this.Controls.Add(this.TakeSampleButton);
            this.Controls.Add(this.CreateScaleButton);
            this.Controls.Add(this.ScaleGrid);
            this.Controls.Add(this.AddReadingButton);
            this.Controls.Add(this.ReadingsGrid);
            this.Controls.Add(this.ValueTextBox);
            this.Controls.Add(this.ReadingTextBox);
            this.Controls.Add(this.ValueLabel);
            this.Controls.Add(this.ReadingLabel);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Calibrator";
            this.Text = "Calibrator";
            this.Load += new System.EventHandler(this.Calibrator_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ReadingsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ScaleGrid)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
