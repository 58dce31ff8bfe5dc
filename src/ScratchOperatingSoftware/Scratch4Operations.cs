/*
 * Runs each machine operation (scratch, profile, wear, indenter, target-depth, load application,
 * resets and jogs) on its own background thread by sequencing calls into the static
 * Scratch4Primitive layer and the shared ControlStructure and DataIOHandler. The constructor
 * stores those two objects in static fields here and in Scratch4Primitive, so it must run before
 * any handler. Each public method packs its arguments into a ThreadParams whose double array the
 * matching handler unpacks by index, so both sides must keep the same slot order. Most test
 * handlers end in FinalizeTest, which collects pending depth-sensor data and then raises
 * ScratchTestWithDataCollectionComplete on the UI thread of the Primary control. Only FindMHC
 * waits for its thread; every other public method returns as soon as its thread starts.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace ScratchOperatingSoftware
{
    public class Scratch4Operations
    {
        /// <summary>
        /// Shared controller state, assigned by the constructor. Handlers read its DataCapture
        /// buffers and generator limit switches through it, and set TestSignal on it.
        /// </summary>
        public static ControlStructure SDD;
        /// <summary>
        /// I/O handler, assigned by the constructor. It supplies QC logging, limit-switch check
        /// registration, the serial depth sensors and the load-limit check toggle.
        /// </summary>
        public static DataIOHandler DIOH;
        /// <summary>
        /// Starts as an empty delegate, so FinalizeTest never hands a null event to BeginInvoke,
        /// even when nothing has subscribed.
        /// </summary>
        public static event ScratchTestWithDataCollectionCompleteHandler ScratchTestWithDataCollectionComplete = delegate (){ };
        /// <summary>
        /// Also starts as an empty delegate, so the wear loop can raise it without a null check. It
        /// is raised with the running value of WearIterationsComplete.
        /// </summary>
        public static event WearIterationsUpdatedHandler WearIterationsUpdated = delegate (int steps_completed){ };
        /// <summary>
        /// Set to true only when ResetLoadGeneratorHandler finds both generator limit switches in
        /// the expected states after its high and low seeks. Set to false when that check fails. An
        /// exception leaves it unchanged.
        /// </summary>
        public static bool MachineIsInitialized = false;
        /// <summary>
        /// Holds the Z depth index read just before the scratch or fake-scratch motion begins.
        /// </summary>
        public static int ScratchZIndex = 0;

        /// <summary>
        /// Reset to 0 at the start of each wear test, then increased inside the stroke loop.
        /// </summary>
        public static int WearIterationsComplete;
        /// <summary>
        /// Holds only the fake-scratch worker; every other operation keeps its thread in a local
        /// variable.
        /// </summary>
        public static Thread ThreadHandler;

        /// <summary>
        /// Copies both references into the static fields here and in Scratch4Primitive. Creating
        /// another instance therefore replaces the objects used by every handler, including those
        /// already running.
        /// </summary>
        public Scratch4Operations(ref ControlStructure rSDD, ref DataIOHandler rDIOH)
        {
            SDD = rSDD;
            DIOH = rDIOH;
            Scratch4Primitive.SDD = SDD;
            Scratch4Primitive.DIOH = DIOH;
        }
        /// <summary>
        /// Starts FindMHCHandler with the slots StartLoad, EndLoad, Velocity, Length, in that
        /// order, and blocks the caller until the handler ends. If the handler returns early
        /// because the generator low limit could not be reached, this returns whatever
        /// Scratch4Primitive.MHC held before the call.
        /// </summary>
        public double FindMHC(double StartLoad, double EndLoad, double Velocity, double Length)
        {

            Thread threadHandler = new Thread(FindMHCHandler);
            threadHandler.Start(new ThreadParams { Data = new double[4] { StartLoad, EndLoad, Velocity, Length } });

            // This waits for the worker thread, so it returns the Scratch4Primitive.MHC that the
            // run measured.
            threadHandler.Join();
            return Scratch4Primitive.MHC;
        }

        /// <summary>
        /// Ends the general capture and the depth capture for the named buffer. Then, for each
        /// serial depth sensor that is enabled, it polls DataReady and finally zeroes the sensor
        /// and sets it free-running, whether or not data arrived.
        /// </summary>
        public static void CaptureDepthData(string buffer = "DEFAULT")
        {

            Scratch4Primitive.EndDataCapture();
            Scratch4Primitive.EndDepthDataCapture(buffer);

            // The do-while runs with i = 4, 3, 2, 1, 0: at most five passes of 500 ms, about 2.5 s
            // per sensor. The failure message is written on the fourth pass, before the last
            // DataReady check.
            int loopLimit = 4;
            if (DIOH.UseDepthSerial)
            {
                //capture depth data
                Thread.Sleep(20);
                int i = loopLimit;
                do
                {
                    Console.WriteLine("Waiting for depth data ...");
                    Thread.Sleep(500);
                    if (i == 1) DebugConsole.WriteLine("Failure to retrieve data");
                    if (DIOH.HfDepth.DataReady) break;

                } while (i-- > 0);
                // Runs after the wait loop ends, either because data arrived or because the passes
                // ran out.
                DIOH.HfDepth.Zero();
                DIOH.HfDepth.FreeRun();
            }

            // The same five-pass wait, applied to the non-contact sensor when it is enabled.
            loopLimit = 4;
            if (DIOH.UseNonContactDepthSerial)
            {
                //capture depth data
                Thread.Sleep(20);
                int i = loopLimit;
                do
                {
                    Console.WriteLine("Waiting for NC data ...");
                    Thread.Sleep(500);
                    if (i == 1) DebugConsole.WriteLine("Failure to retrieve NC data");
                    if (DIOH.NonContactDepth.DataReady) break;

                } while (i-- > 0);
                DIOH.NonContactDepth.Zero();
                DIOH.NonContactDepth.FreeRun();
            }
        }

        /// <summary>
        /// Called at the end of worker-thread handlers. CaptureDepthData blocks this thread while
        /// it polls, and only then does BeginInvoke queue the completion event to the Primary
        /// control's UI thread; BeginInvoke returns without waiting for the event to run.
        /// </summary>
        public static void FinalizeTest(Primary primaryControl)
        {
            CaptureDepthData();

            primaryControl.BeginInvoke(ScratchTestWithDataCollectionComplete);
        }

        /// <summary>
        /// Measures the value stored in Scratch4Primitive.MHC. It zeroes the head encoder and puts
        /// the generator at its low limit. It averages 100 load samples into a tare, seeks the
        /// generator up to LowLoad plus tare, then up to HighLoad plus tare. Finally it reads the
        /// generator register and passes that reading, with both loads, to CalculateMhc.
        /// </summary>
        public static void FindMHCHandler(Object t)
        {
            DebugConsole.WriteLine(" S4O: FindMHC");
            DIOH.QC.LogMessage(" S4O: FindMHC");
            int PosX = (int)Scratch4Primitive.GetHeadPosition();

            // Drops the generator-low limit-switch check registered under the tag
            // "RunScratchHandler", the same tag RunScratchHandler uses.
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorLow, "RunScratchHandler");

            Scratch4Primitive.SetMachineBusy(true);

            ThreadParams p = (ThreadParams)t;

            double LowLoad = p.Data[0];
            double HighLoad = p.Data[1];
            double Velocity = p.Data[2];

            double Length = p.Data[3];

            // Worked value: a Length of 25 at a Velocity of 12.5 gives 25 / 12.5 * 1000 = 2000.
            double LengthTicks = Length / Velocity * 1000; //2000; //2,000ms and 25mm = 12.5mm/sec

            double ZLoadTare;

            DebugConsole.WriteLine("Zero encoders");

            Scratch4Primitive.ZeroHeadEncoder();
            PosX = (int)Scratch4Primitive.GetHeadPosition();

            //(Open air Solenoid, Move Load Generator to Low load limit, Clear EMG Halt, Close solenoid)
            //CHECK to make sure that we are NOT already in LLL
            if (SDD.ReadGeneratorLimitLow() == false)
            {
                // The low-limit seek runs between opening and closing the air solenoid. Halt is
                // then cleared and busy reasserted before the solenoid closes.
                Scratch4Primitive.OpenAirSolenoid();
                Scratch4Primitive.FindGeneratorLow();
                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(true);
                Scratch4Primitive.CloseAirSolenoid();

                // The low limit is read again after the seek. If it is still not set, the handler
                // returns and Scratch4Primitive.MHC keeps its earlier value.
                if (SDD.ReadGeneratorLimitLow() == false)
                {
                    DebugConsole.WriteLine("Could not correct load generator issues.");
                    return;
                }
            }
            // The generator encoder is zeroed only once the low limit is known to be set.
            Scratch4Primitive.ZeroGeneratorEncoder();
            Thread.Sleep(250);

            double TempZLoad = 0, TempZDepthVoltage = 0;
            // Sums 100 readings for the load tare. For example, readings that sum to 150.0 give a
            // tare of 1.5, and with LowLoad = 10 the first target becomes 11.5. The depth-voltage
            // sum is gathered in the same loop.
            for (int i = 0; i < 100; i++)
            {
                TempZLoad += Scratch4Primitive.GetZLoad();
                TempZDepthVoltage += Scratch4Primitive.GetZDepthVoltage();
            }
            ZLoadTare = TempZLoad / 100.0;
            double Target = LowLoad + ZLoadTare;

            DebugConsole.WriteLine("Load Limit Target: " + Target);
            // The ZLoad limit is armed at an absolute sensor value, which is why the tare is
            // added. After the seek it is reset, before the next limit is armed.
            Scratch4Primitive.SetLoadLimit(Sensors.ZLoad, Target, BumpOrientation.High);
            Scratch4Primitive.FindGeneratorHigh(1, 1);
            Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);

            // Each seek is followed by ClearEmergencyHalt and then SetMachineBusy(true) before the
            // next move. This pairing appears throughout the class.
            Thread.Sleep(10);
            Scratch4Primitive.ClearEmergencyHalt();
            Scratch4Primitive.SetMachineBusy(true);
            // The second target uses the same tare: with HighLoad = 30 and a tare of 1.5, the
            // limit is 31.5.
            Target = HighLoad + ZLoadTare;
            Scratch4Primitive.SetLoadLimit(Sensors.ZLoad, Target, BumpOrientation.High);
            // Times the second seek in milliseconds.
            DateTime Now = DateTime.Now;
            Scratch4Primitive.FindGeneratorHigh(2, 1);
            double ClockWait_ms = (DateTime.Now - Now).TotalMilliseconds;
            // The register is read after the second seek, so it reflects the generator at the
            // HighLoad target. That reading, with both loads, is all CalculateMhc receives.
            uint result = DIOH.QC.RRG(Controllers.LoadGenerator, 1);
            double CalcMhc = Scratch4Primitive.CalculateMhc(LowLoad, HighLoad, result);
            Scratch4Primitive.MHC = CalcMhc;

            // The generator is unloaded back to its zero and the machine freed.
            Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);
            // Unloading: the solenoid is open while the generator returns to zero, then closed.
            // Limit switches and halt are cleared afterwards.
            Scratch4Primitive.OpenAirSolenoid();
            Scratch4Primitive.ZeroLoadGeneratorReturnToZero();
            Scratch4Primitive.CloseAirSolenoid();
            Scratch4Primitive.ClearLimitSwitches();
            Scratch4Primitive.ClearEmergencyHalt();

            double MCalculator = LengthTicks / ClockWait_ms;
        }

        /// <summary>
        /// Packs seven slots, encoding WithProfile as 1.0 or 0.0; the int MHC travels as a double.
        /// The thread is kept in ThreadHandler, and the method returns true without waiting.
        /// </summary>
        public bool FakeScratch(Primary primaryControl, double StartLoad, double EndLoad, double Length, double Velocity, int MHC, double MRC, bool WithProfile)
        {
            ThreadHandler = new Thread(FakeScratchHandler);
            ThreadHandler.Start(new ThreadParams {
                control = primaryControl,
                Data = new double[7] { StartLoad, EndLoad, Length, Velocity, MHC, MRC, (WithProfile) ? 1.0d : 0.0d }
            });

            return true;
        }

        /// <summary>
        /// Runs a timed head traverse with data capture. It applies no load and sends no load
        /// command. Lateral data comes from the mocked channel, and the handler finishes through
        /// FinalizeTest.
        /// </summary>
        private static void FakeScratchHandler(Object t)
        {
            DebugConsole.WriteLine(" S4O: FakeScratch");
            DIOH.QC.LogMessage(" S4O: FakeScratch");

            /*
            * START SEQUENCE
            */

            Scratch4Primitive.SetMachineBusy(true);

            ThreadParams p = (ThreadParams)t;

            double StartLoad = p.Data[0];
            double EndLoad = p.Data[1];

            double Length = p.Data[2];
            double Velocity = p.Data[3];

            int MHC = (int)p.Data[4];
            double MRC = p.Data[5];

            // Data capture starts before the tare values are set, so samples already exist when
            // SetTareValues runs.
            Thread.Sleep(250);

            Scratch4Primitive.StartDataCapture();
            Thread.Sleep(10);
            Scratch4Primitive.SetTareValues();
            Scratch4Primitive.SetMachineBusy(true);

            Thread.Sleep(250);

            // DataCapture[0] must have samples 500 ms after capture starts. An empty buffer is
            // fatal: a blocking MessageBox on this worker thread, the solenoid opened, then
            // Application.Exit.
            if (SDD.DataCapture[0].Count == 0)
            {
                MessageBox.Show("Data Capture not started.  This indicates a catastrophic failure.  Bailing out now.");
                DebugConsole.WriteLine("Open Solenoid");
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                Application.Exit();
                return;
            }

            Scratch4Primitive.ClearEmergencyHalt();
            Scratch4Primitive.SetMachineBusy(true);

            /*
            * MAIN SEQUENCE
            */
            SDD.TestSignal = 1;
            // Set before lateral motion starts. Nothing in this class sets it back to false.
            DIOH.MockLateralDataChannel = true;
            // The start point is the XPosition tare; Length and Velocity are truncated to int, so
            // a Length of 2.7 becomes 2.
            DIOH.StartLateralMotion(Scratch4Primitive.Tare[(int)Sensors.XPosition], (int)Length, (int)Velocity);

            ScratchZIndex = (int)Scratch4Primitive.GetZDepthIndex();

            // The wait is Length * 1000 / Velocity ms: 10 at 5 gives 2000 ms, after which lateral
            // motion is stopped.
            DebugConsole.WriteLine("Fake wait for " + (int)(Length * 1000.0 / Velocity));
            Thread.Sleep((int)(Length * 1000.0 / Velocity));
            DIOH.StopLateralMotion();
            SDD.TestSignal = 0;

            Thread.Sleep(250);
            // Capture ends 250 ms after motion stops and TestSignal drops to 0.
            Scratch4Primitive.EndDataCapture();

            Thread.Sleep(250);

            Thread.Sleep(250);

            /* Clear EMG Halt */
            Scratch4Primitive.ClearEmergencyHalt();
            // The second halt clear is followed by SetMachineBusy(false), so the machine is free
            // before FinalizeTest runs.
            Scratch4Primitive.SetMachineBusy(true);
            Scratch4Primitive.ClearEmergencyHalt();
            Scratch4Primitive.SetMachineBusy(false);

            // Called directly rather than from a finally block, so an exception earlier in this
            // handler skips FinalizeTest and the completion event.
            FinalizeTest(p.control);
        }

        /// <summary>
        /// Slots are Load, Iterations, Length and Hz; the handler does not read the fifth slot,
        /// which is 0. Returns true without waiting.
        /// </summary>
        public bool RunWearTest(Primary primaryControl, double Load, double Iterations, double Length, double Hz)
        {
            Thread threadHandler = new Thread(RunWearTestHandler);
            threadHandler.Start(new ThreadParams { control = primaryControl,  Data = new double[5] { Load,  Iterations,  Length, Hz, 0} });
            return true;
        }

        /// <summary>
        /// Zeroes both encoders, starts capture and tares, then loads a reciprocating program into
        /// the head controller and seeks the target load. If the measured load is close enough, it
        /// runs stroke commands in blocks of five, correcting the load between blocks. It then
        /// unloads and re-homes. The finally block runs on every exit, including the early return
        /// after Application.Exit.
        /// </summary>
        private static void RunWearTestHandler(Object t)
        {
            ThreadParams p = (ThreadParams)t;
            try
            {
                DebugConsole.WriteLine(" S4O: RunWearTestHandler");
                DIOH.QC.LogMessage(" S4O: RunWearTestHandler");

                /*
                 * START SEQUENCE
                 */

                Scratch4Primitive.SetMachineBusy(true);

                double Target = p.Data[0];
                // Truncated to int. The outer loop runs Repetitions / 5 times with integer
                // division, so 23 gives 4 blocks and 20 inner passes.
                int Repetitions = (int)p.Data[1];
                double Length = p.Data[2];
                double Hz = p.Data[3];

                // Reset before any capture, so a fresh run starts its count at 0.
                WearIterationsComplete = 0;

                Scratch4Primitive.ZeroHeadEncoder();
                Scratch4Primitive.ZeroGeneratorEncoder();

                DebugConsole.WriteLine("Start Data Capture");
                Scratch4Primitive.StartDataCapture();
                Scratch4Primitive.SetMachineBusy(true);

                Thread.Sleep(250);
                // Only 250 ms separate StartDataCapture from this check.
                if (SDD.DataCapture[0].Count == 0)
                {
                    MessageBox.Show("Data Capture not started.  This indicates a catastrophic failure.  Bailing out now.");
                    DebugConsole.WriteLine("Open Solenoid");
                    Scratch4Primitive.OpenAirSolenoid();
                    Thread.Sleep(250);
                    Application.Exit();
                    return;
                }

                // The tare here is a single reading, not the 100-sample average the scratch and
                // indenter handlers use.
                double ZLoadTare = Scratch4Primitive.GetZLoad();
                DebugConsole.WriteLine("ZLoadTare: " + ZLoadTare);
                Scratch4Primitive.SetTareValues();

                DebugConsole.WriteLine("Data Captured 1: " + SDD.DataCapture[0].Count);

                // Checked again after taring. If the buffer is empty here, the run calls
                // EmergencyHalt instead of exiting the application, and skips straight to the end
                // sequence.
                if (SDD.DataCapture[0].Count == 0)
                {
                    DebugConsole.WriteLine("There is no data.  Exiting.");
                    Scratch4Primitive.EmergencyHalt("Scratch4Operations:RunWearTest:NO DATA CAPTURED.");
                }
                else
                {

                    DebugConsole.WriteLine("\tLoad Reciprocation Program. " );

                    // Converts Length into the head controller's distance units for the two 177
                    // commands below.
                    int TravelDistance = Scratch4Primitive.CalculateHeadDistanceMU(Length); 
                    // StrokeTicks is the time of one stroke in controller ticks, 8333.33 a second:
                    // one full back-and-forth cycle at Hz is split into two strokes. For example,
                    // Hz = 2 gives 8333.33 / 4 = 2083.
                    int StrokeTicks = (int)(8333.33/ (Hz*2.0)); 

                    // Each command is addressed with "@" followed by the HeadXMotion controller
                    // number. The two 177 entries carry +TravelDistance and -TravelDistance with
                    // the same StrokeTicks, one per direction.
                    string[] cmds = new string[] {
                       $"@{(int)Controllers.HeadXMotion} 8 ",                       //# Tell Load Generator to Ignore serial command. Controlled by E<gX>X
                       $"@{(int)Controllers.HeadXMotion} 9 ",                       //# Tell Load Generator to accept auto commands (Tests like switching tests).
                       $"@{(int)Controllers.HeadXMotion} 165 10 ",                   //# Parameter 165 process or share bits. 10 Change to Run mode 1,2 and 3 work, 4 does nothing, 
                       $"@{(int)Controllers.HeadXMotion} 154 10 1 ",                 //# output bits process or share. 10/1 for both lines.  
 
                       $"@{(int)Controllers.HeadXMotion} 177 {TravelDistance} 104 {StrokeTicks} 0 0 ",  //# Start Pos 
                       $"@{(int)Controllers.HeadXMotion} 177 -{TravelDistance} 104 {StrokeTicks} 0 0 ", //# Not relevant.   
                       $"@{(int)Controllers.HeadXMotion} 165 1290 ",                 //# Tell Load Generator process EXD commands.  Run Mode 10. EXT ignored, HIM and LIM are acknowledged. 129 for other Mode
                       $"@{(int)Controllers.HeadXMotion} 162 4 4 6 ",                //#  clear EMG,Reset EMG and Go home for both Motors
                       $"@{(int)Controllers.HeadXMotion} 128 ",                      //# Run Program Load from Programming memory first postion
                    };

                    // Sent in array order, each through SendPacketUnwatched with 50 as its second
                    // argument. Each send is followed by a 150 ms pause before the next.
                    foreach (string cmd in cmds)
                    {
                        Scratch4Primitive.SendPacketUnwatched (cmd, 50);
                        DebugConsole.WriteLine(cmd);
                        Thread.Sleep(150);
                    }

                    DebugConsole.WriteLine("Load Limit Target: " + (Target + ZLoadTare));

                    // First load seek to Target plus tare. The limit is reset after halt is
                    // cleared and busy is reasserted.
                    Scratch4Primitive.SetLoadLimit(Sensors.ZLoad, (Target + ZLoadTare), BumpOrientation.High);
                    Scratch4Primitive.FindGeneratorHigh(1, 1);
                    Scratch4Primitive.ClearEmergencyHalt();
                    Scratch4Primitive.SetMachineBusy(true);
                    Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);

                    DebugConsole.WriteLine(" Check Z Load Target");
                    double ZLoad = Scratch4Primitive.GetZLoad();
                    DebugConsole.WriteLine("Check pZLR: " + ZLoad + " " + Target + " < " + (Target + ZLoadTare));
                    // The tolerance is half the measured load. With Target + tare = 25, a reading
                    // of 20 differs by 5, within 10, and passes; a reading of 10 differs by 15,
                    // more than 5, and halts.
                    if (Math.Abs(ZLoad - (Target + ZLoadTare))> 0.5*ZLoad)
                    {
                        DebugConsole.WriteLine("pZLR is too high. Exiting.");
                        Scratch4Primitive.EmergencyHalt("Scratch4Operations:RunWearTest:Parameters Out of Bounds");
                    }
                    else
                    {
                        // The puncture check is registered only for the stroke loop and removed
                        // once the loop and its branch end.
                        DIOH.AddLimitSwitchCheck(LimitSwitch.Puncture, "Wear Test");

                        /* BIG LOOP START */


                        for (int i = 0; i < Repetitions / 5; i++)
                        {

                            DebugConsole.WriteLine("Perform 5-set Iteration");
                            int j;
                            for (j = 0; j < 5; j++)
                            {
                                // Halt is checked before each stroke. This break leaves only the
                                // inner loop; the check right after the inner loop then leaves the
                                // outer loop.
                                if (Scratch4Primitive.IsEmergencyHaltSet() == true)
                                {
                                    DebugConsole.WriteLine("Emergency Halt (assume puncture) 0: " + WearIterationsComplete);
                                    break;
                                }
                                else
                                {
                                    // Each pass that reaches the stroke adds 2 to
                                    // WearIterationsComplete: once in this else branch and once
                                    // just after it. Five passes raise it by 10.
                                    WearIterationsComplete++;
                                }
                                WearIterationsComplete++;
                                WearIterationsUpdated(WearIterationsComplete);


                                // Command 10 goes to the head controller once per inner pass, with
                                // TestSignal at 1 only while SendPacket runs.
                                string cmdCS1 = $"@{(int)Controllers.HeadXMotion} 10\r";
                                DebugConsole.WriteLine("\t\tRun Test: " + cmdCS1 + "\n");
                                SDD.TestSignal = 1;
                                // The wait argument is Repetitions / Hz rounded up to whole units,
                                // then multiplied by 1000. Repetitions 100 at Hz 3 gives
                                // ceil(33.33) = 34, so 34000. The cast applies before the
                                // multiplication.
                                Scratch4Primitive.SendPacket(cmdCS1, (int)Math.Ceiling(Repetitions / Hz)*1000);

                                /* BIG LOOP END */
                                SDD.TestSignal = 0;
                            }
                            // A halt seen in the inner loop, or set during its last stroke, ends
                            // the whole test here.
                            if (Scratch4Primitive.IsEmergencyHaltSet() == true)
                            {
                                DebugConsole.WriteLine("Emergency Halt (assume puncture) 1: " + WearIterationsComplete);
                                break;
                            }

                            /* Codify sequence here */
                            DebugConsole.WriteLine(" Check Z Load Target");
                            // One reading is compared with a ±1 band around Target + tare. With 20
                            // as the centre, below 19 seeks high, above 21 seeks low, and anything
                            // from 19 to 21 changes nothing.
                            double TempZLoad = Scratch4Primitive.GetZLoad();
                            DebugConsole.WriteLine("Check ZLR: " + TempZLoad +" " + Target + " < " + (Target + ZLoadTare));
                            if (TempZLoad < Target + ZLoadTare - 1)
                            {
                                DebugConsole.WriteLine("Load is low, target: " + (Target + ZLoadTare));
                                Scratch4Primitive.SetLoadLimit(Sensors.ZLoad, Target + ZLoadTare, BumpOrientation.High);

                                //Shift 1 mm in the high direction at 1mm/sec
                                DebugConsole.WriteLine("FindGeneratorHigh()");
                                // Breaks in this branch and the next leave the outer loop, because
                                // they sit in the block body rather than the inner loop.
                                if (Scratch4Primitive.IsEmergencyHaltSet() == true)
                                {
                                    DebugConsole.WriteLine("Emergency Halt (assume puncture) 2: " + WearIterationsComplete);
                                    break;
                                }
                                else
                                {
                                    // Seeks high against the ZLoad limit armed just above, then
                                    // checks halt again before clearing it.
                                    Scratch4Primitive.FindGeneratorHigh(1, 1);
                                    if (Scratch4Primitive.IsEmergencyHaltSet() == true)
                                    {
                                        DebugConsole.WriteLine("Emergency Halt (assume puncture) 3: " + WearIterationsComplete);
                                        break;
                                    }
                                }

                                /* Clear EMG / Packet Stream,   Zero the Force value */
                                Scratch4Primitive.ClearEmergencyHalt();
                                Scratch4Primitive.SetMachineBusy(true);

                                Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);
                                DebugConsole.WriteLine("ZLR is now: " + Scratch4Primitive.GetZLoad() + " " + Target + " < " + (Target + ZLoadTare));
                            }
                            else if (TempZLoad > (Target + ZLoadTare + 1))
                            {
                                DebugConsole.WriteLine("Load is high, target: " + (Target + ZLoadTare));

                                DebugConsole.WriteLine("FindGeneratorLow()");
                                if (Scratch4Primitive.IsEmergencyHaltSet() == true)
                                {
                                    DebugConsole.WriteLine("Emergency Halt (assume puncture) 4: " + WearIterationsComplete);
                                    break;
                                }
                                else
                                {
                                    // Unlike the high branch, no limit is armed first;
                                    // FindGeneratorLow receives Target + tare directly.
                                    Scratch4Primitive.FindGeneratorLow((Target + ZLoadTare));
                                    if (Scratch4Primitive.IsEmergencyHaltSet() == true)
                                    {
                                        DebugConsole.WriteLine("Emergency Halt (assume puncture) 5: " + WearIterationsComplete);
                                        break;
                                    }
                                }

                                // The high branch clears halt before reasserting busy; this branch
                                // reasserts busy and resets the limit without clearing halt.
                                Scratch4Primitive.SetMachineBusy(true);

                                Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);
                                DebugConsole.WriteLine("ZLR is now: " + Scratch4Primitive.GetZLoad() + " " + Target + " < " + (Target + ZLoadTare));
                            }
                        }
                    }

                    /* Codify sequence End */
                }

                // Removal happens on both the halted and completed paths. It sits inside the try,
                // after the load checks.
                DIOH.RemoveLimitSwitchCheck(LimitSwitch.Puncture, "Wear Test");
                /*
                * END SEQUENCE
                */
                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(true);

                Thread.Sleep(250);

                DebugConsole.WriteLine("Open Solenoid");
                // Opens the solenoid, returns the generator to zero, re-homes the head and only
                // then closes the solenoid, with 250 ms waits between steps.
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);

                DebugConsole.WriteLine("Zero Generator");
                Scratch4Primitive.ZeroLoadGeneratorReturnToZero();
                Thread.Sleep(250);

                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(true);

                DebugConsole.WriteLine("Data Captured 6: " + SDD.DataCapture[0].Count);

                DebugConsole.WriteLine("Zero Head Position");
                Scratch4Primitive.ZeroHeadPosition();

                Scratch4Primitive.CloseAirSolenoid();

                DebugConsole.WriteLine("End Data Capture");
                // Capture ends after re-homing, so the return moves are recorded too.
                Scratch4Primitive.EndDataCapture();

                DebugConsole.WriteLine("Data Captured 7: " + SDD.DataCapture[0].Count);

                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(false);

                return;
            }
            catch
            {
                // Any exception opens the solenoid and waits 250 ms; the finally block still runs
                // afterwards.
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                // Runs after a normal return, the catch, and the return after Application.Exit. So
                // FinalizeTest always follows, and EndDataCapture can run twice on the normal
                // path.
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.EndDataCapture();
                Scratch4Primitive.SetMachineBusy(false);
                FinalizeTest(p.control);
            }
        }

        /// <summary>
        /// Sends 30.6197 as the travel offset in slot 1. Unlike RunScratch, it does not read the
        /// non-contact-profile-offset setting.
        /// </summary>
        public bool RunProfile(Primary primaryControl, double Length, double LeadInMm, double profileVelocity)
        {
            Thread threadHandler = new Thread(RunProfileHandler);

            ThreadParams TP = default(ThreadParams);
            TP.control = primaryControl;

            const double NominalTravelMM = 30.6197;

            TP.Data = new double[4] { Length, NominalTravelMM, LeadInMm, profileVelocity};
            threadHandler.Start(TP);

            return true;
        }

        /// <summary>
        /// Zeroes the head encoder and moves right by the offset. It tares the non-contact sensor
        /// and captures depth over sampling length plus lead-in, saving it as "PROFILE" with that
        /// tare. It then moves left by the full distance. The finally block restores the machine
        /// and re-homes when the head has drifted.
        /// </summary>
        private static void RunProfileHandler(Object t)
        {
            ThreadParams p = (ThreadParams)t;
            // Read before ZeroHeadEncoder and not read again, so the finally block compares
            // against the position from before zeroing.
            double pos = Scratch4Primitive.GetHeadPosition();
            try
            {
                DebugConsole.WriteLine("\n\nS4O: RunProfile\n\n");
                DIOH.QC.LogMessage("\n\nS4O: RunProfile\n\n");
                // Drops the generator-low limit-switch check under the tag "RunProfileHandler".
                DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorLow, "RunProfileHandler");
                /*
                 * START SEQUENCE
                 */

                Scratch4Primitive.SetMachineBusy(true);

                double samplingLength = p.Data[0];
                double NominalTravelMM = p.Data[1];
                double leadIn = p.Data[2];
                double ProfileVelocity = p.Data[3];

                Scratch4Primitive.ZeroHeadEncoder();
                Scratch4Primitive.SetMachineBusy(true);

                /*
                 * LEAD-IN SEQUENCE
                 */

                DebugConsole.WriteLine("Profile offset: " + NominalTravelMM);
                // Offset move at speed 20. The non-contact tare is taken after it settles for 25
                // ms.
                Scratch4Primitive.MoveHeadRight(NominalTravelMM, 20);
                Thread.Sleep(25);
                // The non-contact tare is taken after the move to the profile start, so the
                // profile is zeroed at the sensor's own start position.
                Scratch4Primitive.SetTareValues((int)Sensors.ZNonContact);//X-offset include!
                Thread.Sleep(20);
                // Pending QC messages are cleared just before depth capture starts.
                Scratch4Primitive.ClearQcComMessages();
                Scratch4Primitive.StartDepthDataCapture();

                /*
                 * MAIN SEQUENCE
                 */

                //RECORD P1
                DebugConsole.WriteLine("Length " + (samplingLength + leadIn)  + " V " + ProfileVelocity);
                // Scans sampling length plus lead-in: 10 and 2 give 12 at ProfileVelocity.
                Scratch4Primitive.MoveHeadRight(samplingLength + leadIn, ProfileVelocity);

                Scratch4Primitive.EndDepthDataCapture("PROFILE", Scratch4Primitive.Tare[(int)Sensors.ZNonContact]);

                /*
                 * Return to home.
                 */
                DebugConsole.WriteLine("Profile return: " + NominalTravelMM + samplingLength + leadIn);
                // The return covers both right moves: 30.6197 + 10 + 2 = 42.6197 at speed 20.
                // Limits, halt and the head controller status are cleared after it.
                Scratch4Primitive.MoveHeadLeft(NominalTravelMM + samplingLength + leadIn, 20);
                Scratch4Primitive.ClearLimitSwitches();
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.ClearPSWFast(Controllers.HeadXMotion);
                Thread.Sleep(20);
                Scratch4Primitive.ClearQcComMessages();

                return;
            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                // Runs on every exit path. FinalizeTest is called before any re-homing, so the
                // completion event can reach the UI while the head is still moving.
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.ClearLimitSwitches();
                FinalizeTest(p.control);

                // A difference of more than 2 between pos and the current head position triggers a
                // re-home through ZeroHeadPosition, after messages, limits and halt are cleared.
                if(Math.Abs(pos - Scratch4Primitive.GetHeadPosition()) > 2)
                {
                    Thread.Sleep(20);
                    Scratch4Primitive.ClearQcComMessages();
                    Scratch4Primitive.ClearLimitSwitches();
                    Scratch4Primitive.ClearEmergencyHalt(true);
                    Scratch4Primitive.SetMachineBusy(true);
                    Scratch4Primitive.ZeroHeadPosition();
                    Scratch4Primitive.SetMachineBusy(false);
                }

                // Last step on every path.
                Scratch4Primitive.RestartControllersFast();
            }
        }

        /// <summary>
        /// Slot 6 carries the profile offset when WithProfile is true and 0.0 otherwise. The
        /// default offset is 30.6197 when the setting is absent.
        /// </summary>
        public bool RunScratch(Primary primaryControl, double StartLoad, double EndLoad, double Length, double Velocity, double profileVelocity, int MHC, double MRC, bool WithProfile, double LeadIn)
        {

            Thread threadHandler = new Thread(RunScratchHandler);
            ThreadParams TP = default(ThreadParams);

            TP.control = primaryControl;
            double profileOffset = 30.6197;
            // The offset is read where the key is configured; a failed parse sets profileOffset
            // to 0.
            if(ConfigurationSettings.AppSettings.AllKeys.Contains("non-contact-profile-offset"))
            {
                double.TryParse(ConfigurationSettings.AppSettings["non-contact-profile-offset"], out profileOffset);
            }
            // The handler treats slot 6 ≥ 0.1 as "with profile", so a configured offset below 0.1,
            // including 0 from a failed parse, turns the profiles off even when WithProfile is
            // true.
            TP.Data = new double[9] { StartLoad, EndLoad, Length, Velocity, MHC, MRC, (WithProfile) ? profileOffset : 0.0d, LeadIn, profileVelocity};
            threadHandler.Start(TP);

            return true;
        }

        /// <summary>
        /// Zeroes the head and puts the generator at its low limit, then tares. It can scan a
        /// pre-test profile, then takes a 100-sample load tare and starts capture. It seeks the
        /// first load in one or two steps, checks it, and sends the combined move and load-ramp
        /// commands. It unloads and re-homes, and can scan a post-test profile.
        /// </summary>
        private static void RunScratchHandler(Object t)
        {
            ThreadParams p = (ThreadParams)t;
            double pos = Scratch4Primitive.GetHeadPosition();
            try
            {
                DebugConsole.WriteLine("\n\nS4O: RunScratch\n\n");
                DIOH.QC.LogMessage("\n\nS4O: RunScratch\n\n");

                DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorLow,"RunScratchHandler");
                /*
                 * START SEQUENCE
                 */

                Scratch4Primitive.SetMachineBusy(true);

                double FirstLoadNewtons = p.Data[0];
                double SecondLoadNewtons = p.Data[1];

                double Length = p.Data[2];
                double Velocity = p.Data[3];

                int MHC = (int)p.Data[4];
                double MRC = p.Data[5];

                // Slot 6 is both flag and offset; see RunScratch.
                bool WithProfile = (p.Data[6] >= 0.1);
                double profileLengthOffset = (WithProfile) ? p.Data[6] : 0;
                double leadIn = p.Data[7];
                double nominalProfileControlVelocity = p.Data[8];

                // Lead-in time in ms, truncated: a lead-in of 2 at a Velocity of 5 gives 400. It
                // is passed with the load command to SendPacket.
                int LengthTicks = (int)(leadIn / Velocity * 1000);

                /* Open air Solenoid, Move Load Generator to Low load limit, Clear EMG Halt, Close solenoid */

                DebugConsole.WriteLine("Zero encoders");

                Scratch4Primitive.ZeroHeadEncoder();
                // Re-read after zeroing, so the finally check measures drift from the zeroed
                // start.
                pos = Scratch4Primitive.GetHeadPosition();

                //CHECK to make sure that we are NOT already in LLL
                if (SDD.ReadGeneratorLimitLow() == false)
                {
                    Scratch4Primitive.OpenAirSolenoid();
                    Scratch4Primitive.FindGeneratorLow();
                    Scratch4Primitive.ClearEmergencyHalt(true);
                    Scratch4Primitive.SetMachineBusy(true);
                    Scratch4Primitive.CloseAirSolenoid();

                    // Same low-limit recovery as FindMHCHandler. Here the early return still
                    // passes through the finally block, so FinalizeTest and the controller restart
                    // run.
                    if (SDD.ReadGeneratorLimitLow() == false)
                    {
                        DebugConsole.WriteLine("Could not correct load generator issues.");
                        return;
                    }
                }
                Thread.Sleep(20);
                Scratch4Primitive.ClearQcComMessages();

                /*
                 * TARE SEQUENCE
                 */
                Scratch4Primitive.ZeroGeneratorEncoder();
                // Limit switches and halt are cleared after the generator encoder is zeroed and
                // before taring.
                Scratch4Primitive.ClearLimitSwitches();
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.SetMachineBusy(true);

                Thread.Sleep(250);

                /*
                 * LEAD-IN SEQUENCE
                 */

                Scratch4Primitive.SetTareValues();

                // Pre-test profile: offset move at 20, non-contact and XPosition tares, a scan of
                // Length plus lead-in at the profile velocity saved as "PRE-TEST-PROFILE", then a
                // return by offset + Length + lead-in.
                if (WithProfile)
                {
                    Scratch4Primitive.SetMachineBusy(true);
                    Scratch4Primitive.MoveHeadRight(profileLengthOffset, 20);
                    Thread.Sleep(25);
                    Scratch4Primitive.SetTareValues((int)Sensors.ZNonContact);//X-offset include!
                    Scratch4Primitive.SetTareValues((int)Sensors.XPosition);
                    Console.WriteLine("PRE ZNCPOS TARE: " + Scratch4Primitive.Tare[(int)Sensors.ZNonContact]);
                    Console.WriteLine("PRE XPOS TARE: " + Scratch4Primitive.Tare[(int)Sensors.XPosition]);
                    Thread.Sleep(20);
                    Scratch4Primitive.ClearQcComMessages();
                    Scratch4Primitive.StartDepthDataCapture();

                    //RECORD P1
                    Scratch4Primitive.MoveHeadRight(Length + leadIn, nominalProfileControlVelocity);

                    Scratch4Primitive.EndDepthDataCapture("PRE-TEST-PROFILE", Scratch4Primitive.Tare[(int)Sensors.ZNonContact]);

                    Scratch4Primitive.MoveHeadLeft(profileLengthOffset + Length + leadIn, 20);
                    Scratch4Primitive.ClearLimitSwitches();
                    Scratch4Primitive.ClearEmergencyHalt(true);
                    Scratch4Primitive.ClearPSWFast(Controllers.HeadXMotion);
                    Thread.Sleep(20);
                    Scratch4Primitive.ClearQcComMessages();
                }

                double ZLoadTare;

                double TempZLoad = 0, TempZDepthVoltage = 0;
                // The tare averages 100 readings, taken after any pre-test profile. The
                // depth-voltage sum is gathered in the same loop.
                for (int i = 0; i < 100; i++)
                {
                    TempZLoad += Scratch4Primitive.GetZLoad();
                    TempZDepthVoltage += Scratch4Primitive.GetZDepthVoltage();
                }
                ZLoadTare = TempZLoad / 100.0;

                DebugConsole.WriteLine("ZLoadTare: " + ZLoadTare);

                Scratch4Primitive.SetNonProfileTareValues();

                DebugConsole.WriteLine("Start Data Capture");
                Scratch4Primitive.StartDataCapture();
                Scratch4Primitive.SetMachineBusy(true);

                Thread.Sleep(50);
                DebugConsole.WriteLine("Data Capture Test");
                // This handler waits 50 ms before checking for samples, where the wear and
                // fake-scratch handlers wait 250.
                if (SDD.DataCapture[0].Count == 0)
                {
                    MessageBox.Show("Data Capture not started.  This indicates a catastrophic failure.  Bailing out now.");
                    DebugConsole.WriteLine("Open Solenoid");
                    Scratch4Primitive.OpenAirSolenoid();
                    Thread.Sleep(250);
                    Application.Exit();
                    return;
                }

                /*
                * MAIN SEQUENCE
                */

                DebugConsole.WriteLine("Fast start load seek");

                // Absolute target: a tare of 1 and a FirstLoadNewtons of 10 give 11.
                double target = ZLoadTare + FirstLoadNewtons;

                // Forward HOP
                if (target > 6)
                {
                    DebugConsole.WriteLine("Fast Lane Target Load Seek");

                    // When the target exceeds 6, a first seek stops 4 below it: a target of 11
                    // seeks to 7. That seek's second argument is 10 when MRC > 5 and 5 otherwise.
                    // A target of 5 skips straight to the slow seek.
                    double fastlane = target - 4;
                    DebugConsole.WriteLine("Load Limit Target: " + fastlane);
                    Scratch4Primitive.SetLoadLimit(Sensors.ZLoad, fastlane, BumpOrientation.High);
                    Scratch4Primitive.FindGeneratorHigh(1, MRC > 5 ? 10 : 5);
                    Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);

                    Thread.Sleep(10);
                    Scratch4Primitive.ClearEmergencyHalt(true);
                    Scratch4Primitive.SetMachineBusy(true);
                }

                DebugConsole.WriteLine("Load Limit Target: " + target);
                // Forward Slow Findo.
                Scratch4Primitive.SetLoadLimit(Sensors.ZLoad, target, BumpOrientation.High);
                // The final approach to the full target passes MRC as the second argument.
                Scratch4Primitive.FindGeneratorHigh(1, MRC);
                Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);

                Thread.Sleep(10);
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.SetMachineBusy(true);

                DebugConsole.WriteLine("Check Z Load Target");
                double temp = 0;
                // The load is averaged over 100 samples and must reach target − 0.25: a target of
                // 11 needs at least 10.75. Otherwise no scratch commands are sent.
                for (int i = 0; i < 100; i++)
                {
                    temp += Scratch4Primitive.GetZLoad();
                }
                temp /= 100;

                // Load-limit checking is off only around the scratch commands and is turned back
                // on afterwards, on both branches.
                DIOH.SetCheckLoadLimit(false, "RunScratchHandler");
                DebugConsole.WriteLine("Check Z Load Target: " + temp + " >= " + target);
                if (temp >= target - 1.0/4.0) /* set to .25 for B3 */
                {
                    Scratch4Primitive.SetMachineBusy(true);
                    Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);
                    Thread.Sleep(250); // Needed for timing to NOT fault
                    Scratch4Primitive.ClearEmergencyHalt(true);

                    DebugConsole.WriteLine("Fire Scratch Commands");

                    // The move covers Length + leadIn at Velocity. The load command ramps from the
                    // first to the second load over |Length| with MHC. Each is prefixed with its
                    // own controller number.
                    string cmdMove = $"@{(int)Controllers.HeadXMotion} " + Scratch4Primitive.MoveHeadCommand(Length + leadIn, Velocity);
                    string cmdLoad = $"@{(int)Controllers.LoadGenerator} " + Scratch4Primitive.IncreaseGeneratorLoad(FirstLoadNewtons, SecondLoadNewtons, Math.Abs(Length), Velocity, MHC);

                    DebugConsole.WriteLine(cmdMove);
                    DebugConsole.WriteLine(cmdLoad);
                    ScratchZIndex = (int)Scratch4Primitive.GetZDepthIndex();
                    // Traverse time plus 10%: 10 at 5 gives 2200 ms.
                    int existWaitTime = (int)((Length / Velocity) * 1100);
                    SDD.TestSignal = 1;
                    Scratch4Primitive.SendPacket(cmdLoad, LengthTicks, cmdMove, existWaitTime, true, true);
                    DebugConsole.WriteLine("Run Commands Complete");
                    SDD.TestSignal = 0;
                }
                else
                {
                    DebugConsole.WriteLine("ZLoad Target Failed");
                }

                DIOH.SetCheckLoadLimit(true, "RunScratchHandler");
                // The ZLoad limit is parked at 1000000, far above any load used in this class,
                // before halt is cleared.
                Scratch4Primitive.SetLoadLimit(Sensors.ZLoad, 1000000, BumpOrientation.High);
                Scratch4Primitive.ClearEmergencyHalt(true);

                /*
                * END SEQUENCE
                */
                Scratch4Primitive.EndDataCapture();

                Scratch4Primitive.SetMachineBusy(true);
                Thread.Sleep(250);

                DebugConsole.WriteLine("Zero Load Generator Position");
                // The solenoid stays open through the generator return and head re-homing, and
                // closes 250 ms later.
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                Scratch4Primitive.ZeroLoadGeneratorReturnToZero();
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.ClearLimitSwitches();
                Thread.Sleep(250);
                Scratch4Primitive.SetMachineBusy(true);

                DebugConsole.WriteLine("Zero Head Position");
                Scratch4Primitive.ZeroHeadPosition();
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.ClearLimitSwitches();

                Thread.Sleep(250);
                Scratch4Primitive.CloseAirSolenoid();

                DebugConsole.WriteLine("End Data Capture");
                Scratch4Primitive.ClearLimitSwitches();
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.SetMachineBusy(true);

                // Post-test profile: the offset move runs at speed 10, the scan covers Length only
                // without lead-in, it is saved as "POST-TEST-PROFILE", and the return is offset +
                // Length.
                if (WithProfile)
                {
                    Thread.Sleep(20);
                    Scratch4Primitive.ClearQcComMessages();

                    Scratch4Primitive.SetMachineBusy(true);
                    Scratch4Primitive.MoveHeadRight(profileLengthOffset, 10);
                    Thread.Sleep(25);
                    Scratch4Primitive.SetTareValues((int)Sensors.ZNonContact);//X-offset include!
                    Scratch4Primitive.SetTareValues((int)Sensors.XPosition);
                    Console.WriteLine("POST ZNCPOS TARE: " + Scratch4Primitive.Tare[(int)Sensors.ZNonContact]);
                    Console.WriteLine("POST XPOS TARE: " + Scratch4Primitive.Tare[(int)Sensors.XPosition]);
                    Thread.Sleep(20);
                    Scratch4Primitive.ClearQcComMessages();
                    Scratch4Primitive.StartDepthDataCapture();

                    /*
                    * MAIN SEQUENCE
                    */

                    //RECORD P1
                    Scratch4Primitive.MoveHeadRight(Length, nominalProfileControlVelocity);

                    Scratch4Primitive.EndDepthDataCapture("POST-TEST-PROFILE", Scratch4Primitive.Tare[(int)Sensors.ZNonContact]);

                    Scratch4Primitive.MoveHeadLeft(profileLengthOffset + Length, 20);
                    Scratch4Primitive.ClearLimitSwitches();
                    Scratch4Primitive.ClearEmergencyHalt(true);
                    Scratch4Primitive.ClearPSWFast(Controllers.HeadXMotion);
                }

                Scratch4Primitive.SetMachineBusy(false);

                DebugConsole.WriteLine("\n\nS4O: EndScratch\n\n");
                DIOH.QC.LogMessage("\n\nS4O: EndScratch\n\n");
                // Limit switches are restored and the load limit reset only on the normal path.
                // Early returns and exceptions skip these two steps.
                DIOH.SetAllLimitSwitches();
                Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);

                return ;
            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return ;
            }
            finally
            {
                // Same finally sequence as RunProfileHandler: FinalizeTest first, then a
                // conditional re-home, then the controller restart.
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.ClearLimitSwitches();
                FinalizeTest(p.control);

                if (Math.Abs(pos - Scratch4Primitive.GetHeadPosition()) > 2)
                {
                    Thread.Sleep(20);
                    Scratch4Primitive.ClearQcComMessages();
                    Scratch4Primitive.ClearLimitSwitches();
                    Scratch4Primitive.ClearEmergencyHalt(true);
                    Scratch4Primitive.SetMachineBusy(true);
                    Scratch4Primitive.ZeroHeadPosition();
                    Scratch4Primitive.SetMachineBusy(false);
                }
                Scratch4Primitive.RestartControllersFast();
            }
        }

        /// <summary>
        /// Starts RunTestOps, which only writes log lines.
        /// </summary>
        public void TestOps(Primary primaryControl)
        {
            Thread threadHandler = new Thread(RunTestOps);
            threadHandler.Start(new ThreadParams { control = primaryControl});
        }

        public static void RunTestOps(Object t)
        {
            DebugConsole.WriteLine(" S4O: RunTestOps: ");
            DIOH.QC.LogMessage(" S4O: RunTestOps");
        }


        /// <summary>
        /// Slots are Depth, Velocity and Length; the handler reads Length as NominalTravelMM.
        /// </summary>
        public void RunTargetDepthTest(Primary primaryControl, double Depth, double Velocity, double Length)
        {
            Thread threadHandler = new Thread(RunTargetDepthTestHandler);
            threadHandler.Start(new ThreadParams { control = primaryControl,  Data = new double[3] { Depth, Velocity, Length } });
        }


        /// <summary>
        /// Zeroes both depth sensors, tares, starts capture and enables load-limit checking. If the
        /// Z depth already reads above 10, it throws. Otherwise it arms a ZPosition limit at Depth,
        /// drives the generator high to it, and traverses the head. It then returns the generator
        /// and head home. The finally block restores sensors and calls FinalizeTest on every path.
        /// </summary>
        public static void RunTargetDepthTestHandler(Object t)
        {
            try
            {
                ThreadParams p = (ThreadParams)t;

                double Depth = p.Data[0];
                double Velocity = p.Data[1];
                double NominalTravelMM = p.Data[2];

                Scratch4Primitive.ClearLimitSwitches();

                DIOH.HfDepth.HaltZeroAndRun();
                DIOH.NonContactDepth.HaltZeroAndRun();

                Scratch4Primitive.SetTareValues();
                Scratch4Primitive.SetMachineBusy(true);
                Thread.Sleep(50);

                DebugConsole.WriteLine("Start Data Capture");
                Scratch4Primitive.StartDataCapture();
                Thread.Sleep(100);
                DIOH.SetCheckLoadLimit(true, "RunTargetDepthTestHandler");
                Thread.Sleep(20);

                DebugConsole.WriteLine("Current Depth: " + Scratch4Primitive.GetZDepth() + " (" + SDD.GetScaledTareData()[(int)Sensors.ZPosition] + ")");
                // Throws when the depth reads above 10. The catch opens the solenoid, and the
                // finally block still does the full cleanup.
                if(Scratch4Primitive.GetZDepth() > 10)
                {
                    throw new Exception("Z Depth not zero");
                }

                // The limit applies to ZPosition rather than ZLoad, with an extra true argument,
                // so the generator seek below runs against depth.
                Scratch4Primitive.SetLoadLimit(Sensors.ZPosition, Depth, BumpOrientation.High, true);

                /*
                * MAIN SEQUENCE
                */
                DebugConsole.WriteLine("Test Ops.");
                Scratch4Primitive.ZeroGeneratorEncoder();
                Thread.Sleep(20);
                Scratch4Primitive.ZeroHeadEncoder();
                Thread.Sleep(20);
                Scratch4Primitive.FindGeneratorHigh(2, 1);

                // The depth limit is reset and load checking turned off before the head moves
                // Length at Velocity.
                Scratch4Primitive.ResetLoadLimit(Sensors.ZPosition);
                DIOH.SetCheckLoadLimit(false, "RunTargetDepthTestHandler");
                Scratch4Primitive.ClearLimitSwitches();
                Scratch4Primitive.MoveHeadRight(NominalTravelMM, Velocity);
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.EndDataCapture();

                Scratch4Primitive.SetMachineBusy(true);
                Thread.Sleep(250);

                DebugConsole.WriteLine("\tZERO LOAD");
                Scratch4Primitive.ZeroLoadGeneratorReturnToZero();
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.ClearLimitSwitches();
                Thread.Sleep(20);
                DebugConsole.WriteLine("\tZERO HEAD");
                Scratch4Primitive.ZeroHeadPosition();
                Scratch4Primitive.ClearLimitSwitches();
                Scratch4Primitive.ClearEmergencyHalt(true);

            } catch(Exception)
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
            } finally {
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.EndDataCapture();
                DIOH.HfDepth.HaltZeroAndRun();
                DIOH.NonContactDepth.HaltZeroAndRun();
                Thread.Sleep(200);
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.ClearLimitSwitches();
                Thread.Sleep(200);

                // Cast again because the p declared in the try block is out of scope here.
                ThreadParams p = (ThreadParams)t;
                FinalizeTest(p.control);
                Scratch4Primitive.RestartControllersFast();
                DebugConsole.WriteLine("\n\nS4O: End\n\n");
                DIOH.QC.LogMessage("\n\nS4O: End\n\n");
            }
        }

        /// <summary>
        /// Limit switches are cleared on the caller's thread before the worker starts. Rate and
        /// Repetitions travel as doubles.
        /// </summary>
        public void RunIndenterTest(Primary primaryControl, double Load, int Rate, int Repetitions)
        {
            Scratch4Primitive.ClearLimitSwitches();
            Thread threadHandler = new Thread(RunIndenterTestHandler);
            threadHandler.Start(new ThreadParams { control = primaryControl, Data = new double[3] { Load, Rate, Repetitions } });
        }

        /// <summary>
        /// Starts capture, returns the generator to zero, zeroes its encoder and tares. It averages
        /// 100 readings into a load tare, then for each repetition seeks the load limit at Rate and
        /// returns to zero at Rate. A halt seen at the start of a repetition ends the loop.
        /// </summary>
        public static void RunIndenterTestHandler(Object t)
        {
            try
            {
                ThreadParams p = (ThreadParams)t;

                double Target = p.Data[0];

                double Rate = p.Data[1];

                int Repetitions = (int)p.Data[2];

                DebugConsole.WriteLine(" S4O: IndenterTest: " + Target + " " + Rate + " " + Repetitions);
                DIOH.QC.LogMessage(" S4O: IndenterTest");

                /* Start Data Capture */
                DebugConsole.WriteLine("Start Data Capture");
                Scratch4Primitive.StartDataCapture();
                Scratch4Primitive.SetMachineBusy(true);
                Thread.Sleep(50);

                DebugConsole.WriteLine("Validate data capture");
                if (SDD.DataCapture[0].Count == 0)
                {
                    MessageBox.Show("Data Capture not started.  This indicates a catastrophic failure.  Bailing out now.");
                    DebugConsole.WriteLine("Open Solenoid");
                    Scratch4Primitive.OpenAirSolenoid();
                    Thread.Sleep(250);
                    Application.Exit();
                    return;
                }

                DebugConsole.WriteLine("Zero Load Generator");
                DIOH.QC.LogMessage("Zero Load Generator");
                Scratch4Primitive.ZeroLoadGeneratorReturnToZero();
                Scratch4Primitive.ZeroGeneratorEncoder();

                DebugConsole.WriteLine("Set Tare");
                DIOH.QC.LogMessage("Set Tare");
                Scratch4Primitive.SetTareValues();

                DebugConsole.WriteLine("Calc Z Load Tare");
                double TotalZLoad = 0;
                for (int i = 0; i < 100; i++)
                {
                    TotalZLoad += Scratch4Primitive.GetZLoad();
                }
                // Readings that sum to 50 give a tare of 0.5, so a Target of 20 yields a Limit of
                // 20.5.
                double ZLoadTare = TotalZLoad / 100.0;

                double Limit = Target + ZLoadTare;

                DebugConsole.WriteLine("Target Load: " + Limit + " " + ZLoadTare + " for Reps " + Repetitions);
                DIOH.QC.LogMessage("Target Load: " + Limit + " " + ZLoadTare + " for Reps " + Repetitions);

                Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);
                // Load-limit checking is turned off before the loop and not turned back on in this
                // handler.
                DIOH.SetCheckLoadLimit(false, "RunIndenterTestHandler");
                Scratch4Primitive.ClearLimitSwitches();

                /*
                * MAIN SEQUENCE
                */
                for (int i = 0; i < Repetitions; i++)
                {
                    Scratch4Primitive.ClearEmergencyHalt(true);
                    Scratch4Primitive.SetMachineBusy(true);

                    DebugConsole.WriteLine("Load Limit Target: " + Limit);
                    DIOH.QC.LogMessage("Load Limit Target: " + Limit);
                    Scratch4Primitive.SetLoadLimit(Sensors.ZLoad, Limit, BumpOrientation.High);
                    Thread.Sleep(50);
                    DebugConsole.WriteLine("Find high load.");
                    DIOH.QC.LogMessage("Find high load.");
                    // Checked after the limit is armed and before the seek. The break skips the
                    // rest of the repetitions and goes to the end sequence.
                    if (Scratch4Primitive.IsEmergencyHaltSet() == true)
                    {
                        DIOH.QC.LogMessage("Emergency Halt is set.");
                        /*
                         * END SEQUENCE
                        */
                        break;
                    }

                    DebugConsole.WriteLine(DIOH.LimitSwitchList());
                    // Rate came in as an int, so the cast back is exact.
                    Scratch4Primitive.FindGeneratorHighByRate((int)Rate);
                    DebugConsole.WriteLine("Sleep for 100 ms");
                    DIOH.QC.LogMessage("Sleep for 100 ms");
                    Thread.Sleep(100);
                    Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);

                    Scratch4Primitive.ClearEmergencyHalt(true);
                    DebugConsole.WriteLine("Zero Load Generator");
                    DIOH.QC.LogMessage("Zero Load Generator");
                    // The limit is reset both before and after the return to zero, and halt is
                    // cleared each time.
                    Scratch4Primitive.LoadGeneratorReturnToZeroByRate((int)Rate);

                    Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);
                    Thread.Sleep(100);
                    Scratch4Primitive.ClearEmergencyHalt(true);
                }

                /*
                * END SEQUENCE
                */
                DebugConsole.WriteLine("End Data Capture");
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.SetMachineBusy(true);
                Thread.Sleep(250);

                // The solenoid is held open for 500 ms, then closed before capture ends.
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(500);
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.SetMachineBusy(true);

                Scratch4Primitive.EndDataCapture();

                Scratch4Primitive.ClearEmergencyHalt(true);
                Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);

                return;
            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.EndDataCapture();
                ThreadParams p = (ThreadParams)t;
                FinalizeTest(p.control);
                Scratch4Primitive.RestartControllersFast();
            }
        }

        /// <summary>
        /// Slots are Load and LoadTime; the handler holds the load for LoadTime seconds.
        /// </summary>
        public void ApplyLoad(Primary primaryControl, double Load, double LoadTime)
        {
            Thread threadHandler = new Thread(ApplyLoadHandler);
            threadHandler.Start(new ThreadParams { control = primaryControl, Data = new double[2] { Load, LoadTime } });
        }

        private static void ApplyLoadHandler(Object t)
        {
            try
            {
                DebugConsole.WriteLine(" S4O: ApplyLoad");
                DIOH.QC.LogMessage(" S4O: ApplyLoad");

                /*
                 * START SEQUENCE
                 */

                Scratch4Primitive.SetMachineBusy(true);
                ThreadParams p = (ThreadParams)t;

                Scratch4Primitive.ZeroGeneratorEncoder();
                Scratch4Primitive.SetTareValues();

                DebugConsole.WriteLine("Start Data Capture");
                Scratch4Primitive.StartDataCapture();
                Scratch4Primitive.SetMachineBusy(true);

                Thread.Sleep(50);
                if (SDD.DataCapture[0].Count == 0)
                {
                    MessageBox.Show("Data Capture not started.  This indicates a catastrophic failure.  Bailing out now.");
                    DebugConsole.WriteLine("Open Solenoid");
                    Scratch4Primitive.OpenAirSolenoid();
                    Thread.Sleep(250);
                    Application.Exit();
                    return;
                }

                /*
                * MAIN SEQUENCE
                */

                /* Apply Load */
                double ZLoadTare = Scratch4Primitive.GetZLoad();
                DebugConsole.WriteLine("Load Limit Target: " + (ZLoadTare + 0.5));
                // Limit = Load + tare, where the tare is a single reading taken after capture
                // starts.
                Scratch4Primitive.SetLoadLimit(Sensors.ZLoad, p.Data[0] + ZLoadTare, BumpOrientation.High);
                Scratch4Primitive.FindGeneratorHigh(10, 1);

                Scratch4Primitive.ClearEmergencyHalt();
                // After this, the load is held for 1000 × LoadTime ms: 1.5 gives 1500.
                Scratch4Primitive.SetMachineBusy(true);

                /* Hold */
                Thread.Sleep((int)(1000 * p.Data[1]));

                /*
                 * END SEQUENCE
                */

                Scratch4Primitive.ResetLoadLimit(Sensors.ZLoad);

                DebugConsole.WriteLine("End Data Capture");
                // Capture ends after the limit is reset and before the generator is unloaded.
                Scratch4Primitive.EndDataCapture();

                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(true);
                Thread.Sleep(250);

                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);

                Scratch4Primitive.ZeroLoadGeneratorReturnToZero();
                Thread.Sleep(250);

                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(true);

                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(false);

                return;
            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                // Runs on every path, so busy is always cleared and FinalizeTest always raised,
                // including after Application.Exit.
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.EndDataCapture();
                Scratch4Primitive.SetMachineBusy(false);
                ThreadParams p = (ThreadParams)t;
                FinalizeTest(p.control);
            }
        }

        /// <summary>
        /// Runs the generator return-to-zero on a worker and finishes with FinalizeTest.
        /// </summary>
        public void ZeroLoadGenerator(Primary primaryControl)
        {
            Thread threadHandler = new Thread(ZeroLoadGeneratorHandler);
            threadHandler.Start(new ThreadParams { control = primaryControl });
        }

        private static void ZeroLoadGeneratorHandler(Object t)
        {
            try
            {
                DebugConsole.WriteLine(" S4O: ZeroLoadGenerator");
                DIOH.QC.LogMessage(" S4O: ZeroLoadGenerator");

                /*
                 * START SEQUENCE
                 */

                Scratch4Primitive.SetMachineBusy(true);
                // The solenoid is open for 500 ms before the return and stays open through it.
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(500);

                /*
                * MAIN SEQUENCE
                */
                Scratch4Primitive.ZeroLoadGeneratorReturnToZero();
                Thread.Sleep(250);
                /*
                 * END SEQUENCE
                */
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(false);

                return;
            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                Scratch4Primitive.CloseAirSolenoid();
                ThreadParams p = (ThreadParams)t;
                FinalizeTest(p.control);
            }
        }

        /// <summary>
        /// Passes no control, and the handler never calls FinalizeTest. Returns true at once;
        /// MachineIsInitialized is updated later on the worker.
        /// </summary>
        public bool ResetLoadGenerator()
        {
            Thread threadHandler = new Thread(ResetLoadGeneratorHandler);
            threadHandler.Start(new ThreadParams());
            return true;
        }

        /// <summary>
        /// Brings the generator to its low limit, zeroes its encoder and seeks high to measure the
        /// tick range. It checks the high limit is set and the low clear, seeks low, and checks the
        /// reverse. Only when both checks pass does it re-zero and set MachineIsInitialized to
        /// true; otherwise it calls EmergencyHalt.
        /// </summary>
        private static void ResetLoadGeneratorHandler(Object t)
        {
            try
            {
                DebugConsole.WriteLine(" S4O: ResetLoadGenerator");
                DIOH.QC.LogMessage(" S4O: ResetLoadGenerator");

                /*
                 * START SEQUENCE
                 */

                Scratch4Primitive.SetMachineBusy(true);

                Thread.Sleep(1000);
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(500);

                if (SDD.ReadGeneratorLimitLow() == false)
                {
                    Scratch4Primitive.ClearEmergencyHalt();
                    Scratch4Primitive.SetMachineBusy(true);

                    Thread.Sleep(500);
                    Scratch4Primitive.FindGeneratorLow();
                    Thread.Sleep(500);
                }

                //If we are at LLL, zero encoders then find LHL to check the high.
                Thread.Sleep(250);
                Scratch4Primitive.ZeroGeneratorEncoder();
                Thread.Sleep(20);
                Scratch4Primitive.FindGeneratorHigh(10, 1);

                //Get Max Ticks...
                uint MaximumGeneratorTicks = DIOH.QC.RRG(Controllers.LoadGenerator, 1);
                DebugConsole.WriteLine("Max Load Ticks: " + MaximumGeneratorTicks);
                // Keeps 95% of the measured range, truncated by the uint cast: 12345 ticks give
                // 11727.
                DIOH.MaxGeneratorTickValue = (uint)(MaximumGeneratorTicks * .95);

                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(true);

                //Check to make sure the limit swiches are correct...
                if ((SDD.ReadGeneratorLimitHigh() == true) && (SDD.ReadGeneratorLimitLow()==false))
                {
                    Thread.Sleep(500);
                    Scratch4Primitive.ClearEmergencyHalt();
                    Scratch4Primitive.SetMachineBusy(true);

                    Thread.Sleep(500);
                    Scratch4Primitive.FindGeneratorLow();

                    Scratch4Primitive.ClearEmergencyHalt();
                    Scratch4Primitive.SetMachineBusy(true);

                    // Reaching this branch is the only way MachineIsInitialized becomes true.
                    if ((SDD.ReadGeneratorLimitHigh() == false) && (SDD.ReadGeneratorLimitLow()==true))
                    {
                        Scratch4Primitive.ZeroGeneratorEncoder();
                        Thread.Sleep(500);
                        Scratch4Primitive.CloseAirSolenoid();
                        Scratch4Primitive.ClearLimitSwitches();
                        Scratch4Primitive.ClearEmergencyHalt();
                        Scratch4Primitive.SetMachineBusy(false);

                        MachineIsInitialized = true;
                        return;
                    }
                }

                Scratch4Primitive.SetMachineBusy(true);
                // The finally block clears halt after this, so the halt raised here does not stay
                // set.
                Scratch4Primitive.EmergencyHalt("FAILURE TO INITIALIZE MACHINE.");

                MachineIsInitialized = false;
                return;
            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.ClearEmergencyHalt();
            }
        }

        /// <summary>
        /// One worker runs both resets in turn.
        /// </summary>
        public void FullReset()
        {
            Thread threadHandler = new Thread(FullResetHandler);
            threadHandler.Start(new ThreadParams());
        }

        private static void FullResetHandler(Object t)
        {
            DebugConsole.WriteLine(" S4O: FullReset");
            DIOH.QC.LogMessage(" S4O: FullReset");
            // Both handlers run on the same thread, so the generator reset starts only after the
            // controller restarts and their waits finish.
            ResetMachineHandler(t);
            ResetLoadGeneratorHandler(t);
        }

        public bool ResetMachine()
        {
            Thread threadHandler = new Thread(ResetMachineHandler);
            threadHandler.Start(new ThreadParams());
            return true;
        }

        /// <summary>
        /// Restarts the head controller, then the load generator 50 ms later, and waits 3 s before
        /// clearing halt. The finally block always closes the solenoid and runs
        /// RestartControllersFast.
        /// </summary>
        private static void ResetMachineHandler(Object t)
        {
            DebugConsole.WriteLine(" S4O: ResetMachine");
            DIOH.QC.LogMessage(" S4O: ResetMachine");

            try
            {

                /*
                * START SEQUENCE
                */

                Scratch4Primitive.SetMachineBusy(true);


                Scratch4Primitive.RestartController(Controllers.HeadXMotion);
                Thread.Sleep(50);
                Scratch4Primitive.RestartController(Controllers.LoadGenerator);
                Thread.Sleep(3000);

                /*
                * MAIN SEQUENCE
                */
                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(true);

                Thread.Sleep(500);

                // Set machine to not busy to allow commands through queue
                Scratch4Primitive.SetMachineBusy(false);

                return;
            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.RestartControllersFast();
            }
        }

        /// <summary>
        /// The jog distance goes in slot 0 and a fixed 10 in slot 1.
        /// </summary>
        public void JogGeneratorHigh(int mm)
        {
            Thread threadHandler = new Thread(JogGeneratorHighHandler);
            threadHandler.Start(new ThreadParams { Data = new double[2] { mm, 10 } });
        }

        /// <summary>
        /// No FinalizeTest. Halt and busy are cleared only after a move without exceptions; the
        /// finally block only closes the solenoid.
        /// </summary>
        private static void JogGeneratorHighHandler(Object t)
        {
            try
            {
                DebugConsole.WriteLine(" S4O: JogGeneratorHigh");
                DIOH.QC.LogMessage(" S4O: JogGeneratorHigh");
                /*
                * START SEQUENCE
                */
                Scratch4Primitive.SetMachineBusy(true);
                ThreadParams p = (ThreadParams)t;

                /*
                * MAIN SEQUENCE
                */
                Scratch4Primitive.MoveGeneratorHigh(p.Data[0], p.Data[1]);

                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(false);
                return;

            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                Scratch4Primitive.CloseAirSolenoid();
            }
        }

        /// <summary>
        /// Same slots as JogGeneratorHigh: distance, then a fixed 10.
        /// </summary>
        public void JogGeneratorLow(int mm)
        {
            Thread threadHandler = new Thread(JogGeneratorLowHandler);
            threadHandler.Start(new ThreadParams { Data = new double[2] { mm, 10 } });
        }

        /// <summary>
        /// Mirror of JogGeneratorHighHandler, using MoveGeneratorLow.
        /// </summary>
        private static void JogGeneratorLowHandler(Object t)
        {
            try
            {
                DebugConsole.WriteLine(" S4O: JogGeneratorLow");
                DIOH.QC.LogMessage(" S4O: JogGeneratorLow");
                /*
                * START SEQUENCE
                */
                Scratch4Primitive.SetMachineBusy(true);
                ThreadParams p = (ThreadParams)t;

                /*
                * MAIN SEQUENCE
                */
                Scratch4Primitive.MoveGeneratorLow(p.Data[0], p.Data[1]);

                Scratch4Primitive.ClearEmergencyHalt();
                Scratch4Primitive.SetMachineBusy(false);
                return;

            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                Scratch4Primitive.CloseAirSolenoid();
            }

        }

        /// <summary>
        /// All three values, including AMUFactor, pass unchanged to MoveHeadLeft. Returns true
        /// without waiting.
        /// </summary>
        public bool JogHeadLeft(double Length, double Velocity, double AMUFactor)
        {
            Thread threadHandler = new Thread(JogHeadLeftHandler);
            threadHandler.Start(new ThreadParams { Data = new double[3] { Length, Velocity, AMUFactor } });
            return true;
        }

        /// <summary>
        /// Clears limit switches before moving. The finally block closes the solenoid and clears
        /// halt on every path, but busy is cleared only after a move without exceptions.
        /// </summary>
        private static void JogHeadLeftHandler(Object t)
        {
            try
            {
                DebugConsole.WriteLine(" S4O: JogHeadLeft");
                DIOH.QC.LogMessage(" S4O: JogHeadLeft");

                /*
                 * START SEQUENCE
                 */
                Scratch4Primitive.ClearLimitSwitches();
                Scratch4Primitive.SetMachineBusy(true);

                ThreadParams p = (ThreadParams)t;

                /*
                * MAIN SEQUENCE
                */
                Scratch4Primitive.MoveHeadLeft(p.Data[0], p.Data[1], p.Data[2]);

                Scratch4Primitive.SetMachineBusy(false);
                return;
            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.ClearEmergencyHalt();
            }
        }

        /// <summary>
        /// All three values, including AMUFactor, pass unchanged to MoveHeadRight.
        /// </summary>
        public bool JogHeadRight(double Length, double Velocity, double AMUFactor)
        {
            Thread threadHandler = new Thread(JogHeadRightHandler);
            threadHandler.Start(new ThreadParams { Data = new double[3] { Length, Velocity, AMUFactor } });
            return true;
        }

        /// <summary>
        /// Mirror of JogHeadLeftHandler, using MoveHeadRight.
        /// </summary>
        private static void JogHeadRightHandler(Object t)
        {
            try
            {
                DebugConsole.WriteLine(" S4O: JogHeadRight");
                DIOH.QC.LogMessage(" S4O: JogHeadRight");

                /*
                 * START SEQUENCE
                 */
                Scratch4Primitive.ClearLimitSwitches();
                Scratch4Primitive.SetMachineBusy(true);

                ThreadParams p = (ThreadParams)t;

                /*
                * MAIN SEQUENCE
                */
                Scratch4Primitive.MoveHeadRight(p.Data[0], p.Data[1], p.Data[2]);

                Scratch4Primitive.SetMachineBusy(false);
                return;
            }
            catch
            {
                Scratch4Primitive.OpenAirSolenoid();
                Thread.Sleep(250);
                return;
            }
            finally
            {
                Scratch4Primitive.CloseAirSolenoid();
                Scratch4Primitive.ClearEmergencyHalt();
            }
        }
    }
}
