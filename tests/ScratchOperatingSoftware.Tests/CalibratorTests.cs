/*
 * Tests the Calibrator window for one input channel, opened as the main window opens it, and the
 * SensorScale rules beneath it. Each window action and read is wrapped in OnWindow, and controls
 * are found by their names. The window tests take samples while the head moves, add readings,
 * build, commit, save and reload a scale, edit and delete grid rows, reset, and close the window
 * two ways. The last test checks SensorScale's conversion on its own against worked numbers.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ScratchOperatingSoftware;
using Xunit;
using static ScratchOperatingSoftware.Tests.Machine;

namespace ScratchOperatingSoftware.Tests
{
    /// <summary>
    /// The Calibrator window, opened for one channel as the main window opens it, and the scale
    /// rules under it.
    /// </summary>
    public class CalibratorTests
    {
        // The non-contact probe's position input: no operation reads it, and it follows the head.
        private const int Channel = (int)Sensors.ZNCPositionIndex;

        private static Calibrator Open()
        {
            return OnWindow(() =>
            {
                ControlStructure SDD = Window.SDD;
                Calibrator c = new Calibrator(ref SDD, Channel, ControlStructure.ScaleFileName(Channel));
                c.Show();
                return c;
            });
        }

        private static void Click(Calibrator c, string Button)
        {
            OnWindow(() => ((Button)Find(c, Button)).PerformClick());
        }

        private static void Menu(Calibrator c, string Item)
        {
            // The menu strip has a single top-level menu, so Single() fails if another one is
            // added; items are looked up by name in its drop-down.
            OnWindow(() => c.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single().DropDownItems[Item].PerformClick());
        }

        private static int Rows(Calibrator c, string Grid)
        {
            return OnWindow(() => ((DataGridView)Find(c, Grid)).Rows.Count);
        }

        [Fact]
        public void ThreeReadingsMakeAScaleThatIsCommittedSavedAndLoadedAgain()
        {
            Calibrator c = Open();
            foreach (string Value in new[] { "0", "5", "10" })
            {
                Click(c, "TakeSampleButton");
                OnWindow(() => Find(c, "ValueTextBox").Text = Value);
                Click(c, "AddReadingButton");
                // Moving the head between readings changes the probe position input, so each value
                // is paired with a different reading.
                Scratch4Primitive.MoveHeadRight(5, 10);
            }
            // After the third reading the head moved right once more; moving it left by the same
            // step puts it back where the value 10 was read.
            Scratch4Primitive.MoveHeadLeft(5, 10);
            Assert.Equal(3, Rows(c, "ReadingsGrid"));
            Assert.Equal(new[] { 0.0, 5, 10 }, c.SScale.Readings.Select(r => r[0]));
            Click(c, "CreateScaleButton");
            // Three readings sorted by reading give two segments, one between each neighbouring
            // pair.
            Assert.Equal(2, Rows(c, "ScaleGrid"));
            Menu(c, "commitToolStripMenuItem");
            // Because the head is back at the third reading's position, the committed scale turns
            // the current tare reading into 10, compared to two decimal places.
            Assert.Equal(10, Window.SDD.GetScaledTareData()[Channel], 2);
            OnWindow(() => c.Close());

            Calibrator Again = Open();
            Assert.Equal(3, Rows(Again, "ReadingsGrid"));
            Assert.Equal(2, Rows(Again, "ScaleGrid"));
            OnWindow(() => Again.Close());
            // The next start loads the saved scale.
            Assert.Equal(10, new ControlStructure().ScaleData(Window.SDD.GetTareData())[Channel], 2);
        }

        [Fact]
        public void EditingAndDeletingRowsKeepsTheReadingsInStep()
        {
            Calibrator c = Open();
            Menu(c, "clearAllToolStripMenuItem");
            for (int i = 0; i < 3; i++)
            {
                Click(c, "TakeSampleButton");
                OnWindow(() => Find(c, "ValueTextBox").Text = i.ToString());
                Click(c, "AddReadingButton");
            }
            OnWindow(() =>
            {
                DataGridView Grid = (DataGridView)Find(c, "ReadingsGrid");
                Grid.CurrentCell = Grid[0, 1];
                Grid.BeginEdit(true);
                Grid.EditingControl.Text = "7";
                Grid.EndEdit();
                Grid.CurrentCell = Grid[0, 2];
                Grid.BeginEdit(true);
                Grid.EditingControl.Text = "not a number";
                Grid.EndEdit();
            });
            // Editing row 1 to "7" updates that reading's value. Row 2's text cannot be parsed, so
            // its value stays 2.
            Assert.Equal(7, c.SScale.Readings[1][0]);
            Assert.Equal(2, c.SScale.Readings[2][0]);
            OnWindow(() => ((DataGridView)Find(c, "ReadingsGrid")).Rows.RemoveAt(0));
            // Removing grid row 0 also removes Readings[0], leaving the values 7 and 2 in order.
            Assert.Equal(new[] { 7.0, 2 }, c.SScale.Readings.Select(r => r[0]));
            OnWindow(() => c.Close());
        }

        [Fact]
        public void ClearAllResetAndTheWaysToCloseTheWindow()
        {
            Calibrator c = Open();
            // Saved is the number of readings in the saved scale file, which a reset restores.
            int Saved = c.SScale.Readings.Count;
            Click(c, "TakeSampleButton");
            Click(c, "AddReadingButton");
            Menu(c, "clearAllToolStripMenuItem");
            Assert.Empty(c.SScale.Readings);
            Assert.Equal(0, Rows(c, "ReadingsGrid"));
            Menu(c, "resetCalibrationToolStripMenuItem");
            Assert.Equal(Saved, c.SScale.Readings.Count);
            // After a reset, deleting a row drops that one reading.
            for (int i = 0; i < 2; i++)
            {
                Click(c, "TakeSampleButton");
                OnWindow(() => Find(c, "ValueTextBox").Text = i.ToString());
                Click(c, "AddReadingButton");
            }
            OnWindow(() => ((DataGridView)Find(c, "ReadingsGrid")).Rows.RemoveAt(0));
            // Reset leaves Saved readings; two more make Saved + 2, and deleting one row leaves
            // Saved + 1.
            Assert.Equal(Saved + 1, c.SScale.Readings.Count);
            // With no saved scale, a reset empties the window.
            File.Delete(Window.SDD.OriginalWorkingDirectory + ControlStructure.ScaleFileName(Channel));
            Menu(c, "resetCalibrationToolStripMenuItem");
            Assert.Empty(c.SScale.Readings);
            Assert.Equal(0, Rows(c, "ReadingsGrid"));
            Assert.False(OnWindow(() => Find(c, "CreateScaleButton").Enabled));
            Menu(c, "exitToolStripMenuItem");
            Assert.True(c.IsDisposed);
            c = Open();
            // Pressing Escape (character 27) closes and disposes the window, just as the exit menu
            // item does.
            OnWindow(() => c.Calibrator_KeyPress(c, new KeyPressEventArgs((char)27)));
            Assert.True(c.IsDisposed);
        }

        [Fact]
        public void ScaleConvertsThroughItsSegmentsAndBeyondTheEnds()
        {
            SensorScale Scale = new SensorScale();
            Scale.AddReading(3, 20);
            Scale.AddReading(1, 0);
            Scale.AddReading(2, 10);
            Scale.Process();
            // AddReading takes the reading first, so the pairs sorted by reading are (1, 0), (2,
            // 10) and (3, 20). That gives segments starting at readings 1 and 2, with slope (2 −
            // 1) / (10 − 0) = 0.1.
            Assert.Equal(new[] { 1.0, 2 }, Scale.Scale.Select(s => s.Y1));
            Assert.Equal(0.1, Scale.Scale[0].m, 9);
            Assert.Equal(5, Scale.Convert(1.5), 9);
            Assert.Equal(15, Scale.Convert(2.5), 9);
            // A reading of 0 falls before the first segment's Y2 of 2, so it is extended: 0 + (0 −
            // 1) / 0.1 = −10. A reading of 4 exceeds every Y2, so the last segment is used: 10 +
            // (4 − 2) / 0.1 = 30.
            Assert.Equal(-10, Scale.Convert(0), 9);
            Assert.Equal(30, Scale.Convert(4), 9);
        }
    }
}
