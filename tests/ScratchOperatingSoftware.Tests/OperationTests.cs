/*
 * Runs each operation as a user would: it types the parameters into the shared window's text
 * boxes, clicks the button and waits, mostly for the Results label to fill. It then checks the
 * captured channels, depth buffers or labels against ranges. All tests share one running machine,
 * so text boxes keep earlier values, and a test that leaves something changed (the profile check
 * box, the lateral mock, a halt or a busy state) sets it back before it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ScratchOperatingSoftware;
using Xunit;
using static ScratchOperatingSoftware.Tests.Machine;

namespace ScratchOperatingSoftware.Tests
{
    /// <summary>
    /// Each operation started from its button on parameters typed in the main window.
    /// </summary>
    public class OperationTests
    {
        private static double HeadVolts()
        {
            // Untared head position input. Tests mostly compare differences of it.
            return Window.SDD.GetTareData()[(int)Sensors.XPosition];
        }

        private static uint GeneratorTicks()
        {
            // Register 1 of the load generator, read as unsigned. Tests cast differences to int,
            // so with Start 10000 and a reading of 9995 the difference shows as -5 instead of
            // wrapping to a huge value.
            return Window.DIOH.QC.RRG(Controllers.LoadGenerator, 1);
        }

        private static void FreeTheMachine()
        {
            // Clears any halt an operation left and waits up to ten seconds for the machine to go
            // idle, so the next test can start an operation.
            Click("ClearHalt");
            Assert.True(WaitUntil(() => !Window.SDD.MachineBusy, 10));
        }

        [Fact]
        public void RunScratchCapturesTheLoadRamp()
        {
            Type("StartLoad", "1");
            Type("EndLoad", "2");
            Type("Length", "4");
            Type("Velocity", "2");
            // Unchecked so the scratch captures no profile and its results name the DEFAULT
            // buffer.
            OnWindow(() => ((CheckBox)Find(Window, "WithProfileCheckBox")).Checked = false);
            string Results = RunToCompletion("RunScratch", 120);
            Assert.Contains("DEFAULT", Results);
            // The load rises from the start load towards the end load while the head moves.
            double Peak = Window.SDD.DataCapture[(int)Sensors.ZLoad].Max();
            // The load ramps from 1 towards 2, so the peak lands between 1.5 and 2.2; channel 7
            // shows the test signal was raised, and the lateral load saw some positive value.
            Assert.InRange(Peak, 1.5, 2.2);
            Assert.Contains(1.0, Window.SDD.DataCapture[7]);
            Assert.Contains(Window.SDD.DataCapture[(int)Sensors.XLoad], v => v > 0);
        }

        [Fact]
        public void RunScratchWithProfileKeepsBothProfiles()
        {
            Type("Length", "4");
            Type("ProfileVelocity", "5");
            OnWindow(() => ((CheckBox)Find(Window, "WithProfileCheckBox")).Checked = true);
            string Results = RunToCompletion("RunScratch", 180);
            // Unchecked again so later scratches run without profiles.
            OnWindow(() => ((CheckBox)Find(Window, "WithProfileCheckBox")).Checked = false);
            Assert.NotEmpty(Window.DIOH.NonContactDepth.Buffers["PRE-TEST-PROFILE"]);
            Assert.NotEmpty(Window.DIOH.NonContactDepth.Buffers["POST-TEST-PROFILE"]);
            Assert.Contains("PRE-TEST-PROFILE", Results);
            Assert.Contains("POST-TEST-PROFILE", Results);
        }

        [Fact]
        public void RunProfileFillsTheProfileBuffer()
        {
            Type("Length", "3");
            Type("ProfileVelocity", "5");
            string Results = RunToCompletion("RunProfile", 60);
            Assert.NotEmpty(Window.DIOH.NonContactDepth.Buffers["PROFILE"]);
            Assert.Contains("PROFILE", Results);
            FreeTheMachine();
        }

        [Fact]
        public void FakeScratchMovesTheHeadWithTheLateralChannelMocked()
        {
            Type("Length", "4");
            Type("Velocity", "4");
            double Before = HeadVolts();
            RunToCompletion("FakeScratch", 60);
            // Length 4 moves the head input by about 0.2, and the lateral load reads all zero
            // while mocked.
            Assert.InRange(HeadVolts() - Before, 0.19, 0.21);
            Assert.All(Window.SDD.DataCapture[(int)Sensors.XLoad], v => Assert.Equal(0, v));
            // Switched off so later tests read the real lateral channel.
            Window.DIOH.MockLateralDataChannel = false;
        }

        [Fact]
        public void WearTestCountsItsStrokes()
        {
            Type("StartLoad", "1");
            Type("Iterations", "5");
            Type("Hz", "2");
            RunToCompletion("WearTest", 120);
            // Five iterations give 10 strokes, two per iteration; the label gets up to five more
            // seconds, and the failure message shows what it read.
            Assert.True(WaitUntil(() => Shown("Wear") == "Wear strokes: 10", 5), Shown("Wear"));
        }

        [Fact]
        public void IndenterTestLoadsToTheTarget()
        {
            Type("StartLoad", "1.5");
            Type("Rate", "20");
            Type("Repetitions", "1");
            RunToCompletion("IndenterTest", 60);
            // The Z load must reach the 1.5 target and overshoot by at most 0.2.
            Assert.InRange(Window.SDD.DataCapture[(int)Sensors.ZLoad].Max(), 1.5, 1.7);
            FreeTheMachine();
        }

        [Fact]
        public void TargetDepthTestReachesTheDepth()
        {
            Type("Depth", "0.8");
            Type("Length", "3");
            Type("Velocity", "3");
            RunToCompletion("TargetDepthTest", 60);
            // Z position must reach the 0.8 depth with at most 0.1 overshoot.
            Assert.InRange(Window.SDD.DataCapture[(int)Sensors.ZPosition].Max(), 0.8, 0.9);
            FreeTheMachine();
        }

        [Fact]
        public void ApplyLoadStopsTheGeneratorAtTheAskedLoad()
        {
            Type("StartLoad", "2");
            Type("LoadTime", "1");
            string Results = RunToCompletion("ApplyLoad", 60);
            Assert.InRange(Window.SDD.DataCapture[(int)Sensors.ZLoad].Max(), 2.0, 2.2);
            Assert.Contains("peak Z load: 2.", Results);
        }

        [Fact]
        public void FindMHCShowsTheMeasuredValueAndUnloads()
        {
            Type("StartLoad", "1");
            Type("EndLoad", "3");
            // Cleared first so the wait sees this run's answer, not an earlier one.
            OnWindow(() => Find(Window, "MhcResultLabel").Text = "");
            Click("FindMHC");
            Assert.True(WaitUntil(() => Shown("MhcResult") != "", 60), "Find MHC did not answer");
            // Counts travelled over the load change times 3.5.
            Assert.InRange(double.Parse(Shown("MhcResult").Substring(5)), 1000, 10000);
            // The label is "MHC: " followed by the stored MHC, which is why the parse above skips
            // five characters.
            Assert.Equal("MHC: " + Scratch4Primitive.MHC, Shown("MhcResult"));
            Assert.True(WaitUntil(() => !Window.SDD.MachineBusy, 5));
            // After answering, the generator unloads Z below 0.1.
            Assert.True(Window.SDD.GetTareData()[(int)Sensors.ZLoad] < 0.1);
        }

        [Fact]
        public void ZeroLoadGeneratorReturnsItToZero()
        {
            Type("JogDistance", "20");
            Click("JogGeneratorHigh");
            // Jog 20 leaves the generator above 15000 ticks, well away from zero, before zeroing.
            Assert.True(WaitUntil(() => GeneratorTicks() > 15000 && !Window.SDD.MachineBusy, 30));
            RunToCompletion("ZeroLoadGenerator", 30);
            // Cast to int so a stop just below zero reads as a small negative number, not a
            // wrapped unsigned one.
            Assert.InRange((int)GeneratorTicks(), -100, 100);
        }

        [Fact]
        public void ResetLoadGeneratorInitializesTheMachine()
        {
            // Cleared first so the wait proves this reset sets it.
            Scratch4Operations.MachineIsInitialized = false;
            Click("ResetLoadGenerator");
            Assert.True(WaitUntil(() => Scratch4Operations.MachineIsInitialized && !Window.SDD.MachineBusy, 60));
            // Initialization leaves the generator on its low limit switch.
            Assert.True(Window.SDD.ReadGeneratorLimitLow());
            Assert.Contains("initialized", Shown("Status"));
        }

        [Fact]
        public void FullResetClearsTheHaltAndInitializes()
        {
            Scratch4Operations.MachineIsInitialized = false;
            Window.DIOH.QC.EmergencyHalt(ControllerResponse.EmergencyHalt, "test");
            Click("FullReset");
            Assert.True(WaitUntil(() => Scratch4Operations.MachineIsInitialized && !Window.SDD.MachineBusy, 80));
            Assert.False(Window.DIOH.QC.IsEmergencyHaltSet());
        }

        [Fact]
        public void ResetMachineClearsTheHalt()
        {
            Window.DIOH.QC.EmergencyHalt(ControllerResponse.EmergencyHalt, "test");
            Click("ResetMachine");
            Assert.True(WaitUntil(() => !Window.DIOH.QC.IsEmergencyHaltSet(), 20));
            Assert.True(WaitUntil(() => !Window.SDD.MachineBusy, 5));
        }

        [Fact]
        public void JogGeneratorMovesItByTheAskedDistance()
        {
            Type("JogDistance", "10");
            // Clear of the low limit switch first.
            uint Low = GeneratorTicks();
            Click("JogGeneratorHigh");
            // The first jog moves off the low limit switch so the second is measured on free
            // travel. Jog 10 gives 8200 to 8210 ticks, and jogging low comes back within 10 of the
            // second start.
            Assert.True(WaitUntil(() => GeneratorTicks() >= Low + 8200 && !Window.SDD.MachineBusy, 30));
            uint Start = GeneratorTicks();
            Click("JogGeneratorHigh");
            Assert.True(WaitUntil(() => GeneratorTicks() >= Start + 8200 && !Window.SDD.MachineBusy, 30));
            Assert.InRange((int)(GeneratorTicks() - Start), 8200, 8210);
            Click("JogGeneratorLow");
            Assert.True(WaitUntil(() => GeneratorTicks() <= Start + 10 && !Window.SDD.MachineBusy, 30));
            Assert.InRange((int)(GeneratorTicks() - Start), -10, 10);
        }

        [Fact]
        public void JogHeadMovesItAndHaltsAtTheLimitSwitch()
        {
            Type("JogDistance", "5");
            Type("Velocity", "10");
            Type("AMUFactor", "1");
            double Start = HeadVolts();
            Click("JogHeadRight");
            Assert.True(WaitUntil(() => HeadVolts() >= Start + 0.249 && !Window.SDD.MachineBusy, 30));
            // Jog 5 at AMU factor 1 moves the head input by 0.249 to 0.251.
            Assert.InRange(HeadVolts() - Start, 0.249, 0.251);
            // Far to the left the head meets its limit switch, and the jog halts there.
            Type("JogDistance", "300");
            Type("Velocity", "40");
            Click("JogHeadLeft");
            Assert.True(WaitUntil(() => Window.SDD.ReadHeadLimitLeft() && !Window.SDD.MachineBusy, 30));
            // Stopped at the switch, the head input sits just above zero.
            Assert.InRange(HeadVolts(), 0.001, 0.1);
            Type("JogDistance", "60");
            // Jogs back off the switch so later tests start with it released.
            Click("JogHeadRight");
            Assert.True(WaitUntil(() => !Window.SDD.ReadHeadLimitLeft() && !Window.SDD.MachineBusy, 30));
        }

        [Fact]
        public void TestOpsLogsItsRun()
        {
            // Beside the program's base directory, not the temporary working directory that
            // Machine switches to.
            string Log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QCControl.log");
            // Read beside the program's own writes, as a viewer of the log would.
            Func<int> Runs = () =>
            {
                if (!File.Exists(Log)) return 0;
                using (StreamReader r = new StreamReader(new FileStream(Log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return r.ReadToEnd().Split('\n').Count(l => l.TrimEnd().EndsWith("S4O: RunTestOps"));
            };
            int Before = Runs();
            Click("TestOps");
            // Exactly one new line ending in the marker must appear for the click.
            Assert.True(WaitUntil(() => Runs() == Before + 1, 10));
        }

        [Fact]
        public void EmergencyHaltLocksTheOperationsUntilCleared()
        {
            Click("EmergencyHalt");
            // Asserted at once: the click runs through Invoke, which returns only after the
            // handler has run.
            Assert.True(Window.DIOH.QC.IsEmergencyHaltSet());
            // While halted, RunScratch is disabled and ClearHalt stays enabled; FreeTheMachine
            // must enable RunScratch again.
            Assert.True(WaitUntil(() => !OnWindow(() => Find(Window, "RunScratchButton").Enabled), 5));
            Assert.True(OnWindow(() => Find(Window, "ClearHaltButton").Enabled));
            FreeTheMachine();
            Assert.False(Window.DIOH.QC.IsEmergencyHaltSet());
            Assert.True(WaitUntil(() => OnWindow(() => Find(Window, "RunScratchButton").Enabled), 5));
        }
    }
}
