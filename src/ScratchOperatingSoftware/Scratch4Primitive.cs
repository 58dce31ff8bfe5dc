using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Configuration;
using System.Threading;

namespace ScratchOperatingSoftware
{
    public static class Scratch4Primitive
    {
        public static DataIOHandler DIOH = null; //#MC#   interfaces to machine IO
        public static ControlStructure SDD = null;


        private static double[] Load = new double[7] { 0, 0, 0, 0, 0, 0, 0 };
        public static double[] Tare = new double[7] { 0, 0, 0, 0, 0, 0, 0 };

        // These "polarity" varibles will be +1/-1 depending on the sign of muScaleFactor
        public static int HeadPolarity = 1;
        public static int LoadGeneratorPolarity = 1;
        //#MC#
        public static double DmuFactor = 820.0;
        //#MC#
        public static double DmuFactorLoad = 820.0;
        public static double MHC = 0.0; //Generator loading function (microns per 3.5 volts)
        public static int LastMotionTime = 12000;
        //#MC#
        public static double LateralCountsPerRev = 16000.0;
        //#MC#
        public static double LateralLeadMm = 12.7;
        //#MC#
        public static double LateralMaxRpm = 4000.0;
        //#MC#
        public static double GeneratorCountsPerRev = 16000.0;
        //#MC#
        public static double GeneratorLeadMm = 12.7;
        //#MC#
        public static double GeneratorMaxRpm = 4000.0;
        public static int showRT = 5;

        //#LP# similar to SF4API
        public static bool IsEmergencyHaltSet()
        {
            return (DIOH.QC.IsEmergencyHaltSet());
        }

        //#MC# questionable?
        public static void ClearEmergencyHalt(bool keepUiBusy = false)
        {
            DIOH.QC.ClearEmergencyHalt();                // both 
            // The busy flag is changed only when a machine exists or the "clearanyways" app
            // setting is exactly "Yes". The controller halt is cleared in every case.
            if ((DIOH.MachineExists) ||
                (System.Configuration.ConfigurationSettings.AppSettings["clearanyways"] == "Yes"))
            {
                if (keepUiBusy)
                {
                    SDD.SetMachineBusy(true);
                }
                else
                {
                    SDD.SetMachineBusy(false);
                }
            }
            else
            {
                Console.WriteLine("CLEAR CALLED BUT NO MACHINE EXISTS.");
            }
        }

        //#MC# 
        public static void EmergencyHalt(string Source)
        {
            try
            {
                DebugConsole.WriteLine("EMERGENCY HALT: " + Source);
            }
            catch (Exception e)
            {
                throw new Exception("Console dies: \n\n" + e.ToString());
            }
            // The log line is written before these null checks. Each failure is rethrown as a
            // plain Exception carrying the inner text, so the caller cannot tell which step failed
            // by its type.
            if (DIOH == null) {
                throw new Exception("DIOH not initialized");
            }
            if (DIOH.QC == null) {
                throw new Exception("DIOH.QC not initialized");
            }
            if (SDD == null) {
                throw new Exception("SDD not initialized");
            }
            try
            {
                DIOH.QC.LogMessage("EMERGENCY HALT: " + Source);
                // The halt is latched first, then each axis is halted. The machine is marked busy
                // last so the UI stays locked until ClearEmergencyHalt.
                DIOH.QC.EmergencyHalt(ControllerResponse.EmergencyHalt, "EmergencyHalt()"); // both 
                DIOH.QC.Halt(Controllers.HeadXMotion); // both 
                DIOH.QC.Halt(Controllers.LoadGenerator);
            }
            catch (Exception e)
            {
                throw new Exception("DIOH or DIOH.QC issue: \n\n" + e.ToString());
            }
            try
            {
                SDD.SetMachineBusy(true);
            }
            catch (Exception e)
            {
                throw new Exception("SDD issue: \n\n" + e.ToString());
            }
        }

        //***** diaplay load (TARE?) for R (actually Z)
        /// <summary>
        /// Read the current scaled load.
        /// </summary>
        /// <returns>Load in grams.</returns>
        public static double GetZLoad()
        {
            return (SDD.GetScaledTareData()[(int)Sensors.ZLoad]); // both
        }

        //***** Z depth reading? (TARE?)
        /// <summary>
        /// Read the current scaled Z Depth.
        /// </summary>
        /// <returns>Depth in microns from startingReference.</returns>
        public static double GetZDepth()
        {
            return (SDD.GetScaledTareData()[(int)Sensors.ZPosition]); // both
        }
        public static double GetZNonContact()
        {
            return (SDD.GetScaledTareData()[(int)Sensors.ZNonContact]); // both
        }
        //***** X read from encoder, not load (TARE?)
        /// <summary>
        /// Read the current scaled Head Position.
        /// </summary>
        /// <returns>Position in microns.</returns>
        public static double GetHeadPosition()
        {
            return (SDD.GetScaledTareData()[(int)Sensors.XPosition]); // both
        }
        public static double GetZDepthVoltage()
        {
            return (SDD.GetTareData()[(int)Sensors.ZPosition]); // both
        }
        public static double GetZDepthIndex()
        {
            return (SDD.GetScaledTareData()[(int)Sensors.ZPositionIndex]); // both
        }

        /// <summary>
        /// Set Tare Values for the all sensors using existing tare calculations.
        /// </summary>
        public static void SetTareValues()
        {
            // Each assignment reads a fresh scaled sample, so the tares may come from different
            // instants.
            Tare[(int)Sensors.ZPosition] = SDD.GetScaledTareData()[(int)Sensors.ZPosition]; // both
            Tare[(int)Sensors.XLoad] = SDD.GetScaledTareData()[(int)Sensors.XLoad]; //ONLY required for CoF
            Tare[(int)Sensors.XPosition] = SDD.GetScaledTareData()[(int)Sensors.XPosition];
            Tare[(int)Sensors.ZNonContact] = SDD.GetScaledTareData()[(int)Sensors.ZNonContact];
            Tare[(int)Sensors.ZLoad] = SDD.GetScaledTareData()[(int)Sensors.ZLoad]; // both 
        }

        /// <summary>
        /// Set Tare Values for the specifed sensor using existing tare calculations.
        /// </summary>
        /// <param name="sensor"></param>
        public static void SetTareValues(int sensor)
        {
            Tare[sensor] = SDD.GetScaledTareData()[sensor];
        }

        /// <summary>
        /// Set Tare Values for all sensors except for depth, tare of which is done during capture.
        /// </summary>
        public static void SetNonProfileTareValues()
        {
            // This tares depth like the others, but the value is only interim. The depth tare is
            // applied when capture ends.
            Tare[(int)Sensors.ZPosition] = SDD.GetScaledTareData()[(int)Sensors.ZPosition]; //#LP# not really, it's an interim value, the Tare is set at Stop
            Tare[(int)Sensors.XLoad] = SDD.GetScaledTareData()[(int)Sensors.XLoad]; //ONLY required for CoF
            Tare[(int)Sensors.XPosition] = SDD.GetScaledTareData()[(int)Sensors.XPosition];
            Tare[(int)Sensors.ZLoad] = SDD.GetScaledTareData()[(int)Sensors.ZLoad];
        }

        /// <summary>
        /// Call to start all depth sensors.
        /// </summary>
        public static void StartDepthDataCapture()
        {
            if (DIOH.UseDepthSerial)
                DIOH.HfDepth.StartCaptureData(); // both 
            if (DIOH.UseNonContactDepthSerial)
                DIOH.NonContactDepth.StartCaptureData();
        }

        //#MC# completely different in SF4API
        /// <summary>
        /// Start Data Capture.
        /// </summary>
        public static void StartDataCapture()
        {
            SDD.StartDataCapture();

            int tries = 5;
            // This waits up to 5 × 50 ms for the first capture sample before starting the depth
            // sensors. It continues even if no sample arrived.
            while (SDD.DataCapture[0].Count == 0 && (tries > 0))
            {
                Thread.Sleep(50);
                tries -= 1;
            }
            StartDepthDataCapture();
        }
        /// <summary>
        /// end data capture from the depth-channels
        /// </summary>
        /// <param name="buffer"></param>
        public static void EndDepthDataCapture(string buffer = "DEFAULT", double? depthTare = null, double? positionTare = null)
        {
            if (DIOH.UseDepthSerial)
                DIOH.HfDepth.EndCaptureData(buffer, null, null);
            if (DIOH.UseNonContactDepthSerial)
                DIOH.NonContactDepth.EndCaptureData(buffer, depthTare, positionTare);
        }

        /// <summary>
        /// End Data Capture.
        /// </summary>
        public static void EndDataCapture()
        {
            SDD.EndDataCapture();
        }

        /// <summary>
        /// Call to set a load limit on the given sensor.
        /// </summary>
        /// <param name="Sensor"></param>
        /// <param name="LoadLimit">In grams</param>
        //#MC# different in 4W
        public static void SetLoadLimit(Sensors Sensor, double LoadLimit, BumpOrientation orientation, bool clearOnTrigger = false)
        {
            // The current limit is saved in Load so ResetLoadLimit can restore it. Calling this
            // twice for the same sensor before a reset overwrites the saved value with the first
            // new limit.
            Load[(int)Sensor] = SDD.LoadLimits[(int)Sensor];             // both
            SDD.LoadLimits[(int)Sensor] = LoadLimit;                             // both
            DIOH.ZOrientation = orientation;
            DIOH.SetCheckLoadLimit(true, "SetLoadLimit");                        // both
            SDD.ClearLoadLimitOnTrigger[(int)Sensor] = clearOnTrigger;  // both
        }

        /// <summary>
        /// Call to reset a load limit on the given sensor.
        /// </summary>
        /// <param name="Sensor"></param>
        //#MC# different in SF4API... 
        public static void ResetLoadLimit(Sensors Sensor)
        {
            // This restores the value saved by the last SetLoadLimit. If the sensor was never set,
            // it restores the initial 0. Load checking is turned off for all sensors, not only
            // this one.
            SDD.LoadLimits[(int)Sensor] = Load[(int)Sensor]; // both
            DIOH.SetCheckLoadLimit(false, "ResetLoadLimit");                 // both
        }

        //#MC#
        /// <summary>
        /// Reset Protection Status Word for the specified Controller.
        /// </summary>
        /// <param name="Controller">0:Head, 1:Generator</param>
        public static void ResetPSW(Controllers Controller)
        {
            DIOH.QC.ResetPSW(Controller);
        }

        //#MC# NoOp?
        /// <summary>
        /// Read Protection Status Word for the specified Controller.
        /// </summary>
        /// <param name="Controller"></param>
        /// <param name="PSW"></param>
        /// <returns></returns>
        public static UInt32 ReadPSW(Controllers Controller, int PSW)
        {
            // This always returns 0 and does not query the controller.
            return 0;
        }


        //#MC#
        /// <summary>
        /// Clear Protection Status Word for the specified Controller.
        /// </summary>
        /// <param name="Controller"></param>
        public static void ClearPSW(Controllers Controller)
        {
            // The POR poll is followed by a PSW reset, each with a 50 ms pause, so one clear takes
            // at least 100 ms. The Fast variant does the same steps.
            DIOH.QC.POR(Controller);
            Thread.Sleep(50);
            DIOH.QC.ResetPSW(Controller);
            Thread.Sleep(50);
        }

        //#MC#
        /// <summary>
        /// Fast Clear Protection Status Word for the specified Controller.
        /// </summary>
        /// <param name="Controller"></param>
        public static void ClearPSWFast(Controllers Controller)
        {
            DIOH.QC.POR(Controller);
            Thread.Sleep(50);
            DIOH.QC.ResetPSW(Controller);
            Thread.Sleep(50);
        }

        /// <summary>
        /// Call to Clear all set limit switch values. Do only when you're sure that a limit switch isn't actually physically set. More::: servoOn doesn't always work after a limit switch hit because the limit indication must go away before servoOn will fire.
        /// </summary>
        public static void ClearLimitSwitches()
        {
            DIOH.ClearLimitSwitches();// both
        }

        /// <summary>
        /// Call to set the Machine to the Busy state.
        /// </summary>
        /// <param name="Busy"></param>
        public static void SetMachineBusy(bool Busy)
        {
            SDD.SetMachineBusy(Busy);
        }

        //#MC# 
        /// <summary>
        /// Opens the air solenoid.
        /// </summary>
        public static void OpenAirSolenoid()
        {
            DIOH.WriteDigitalLine(7, true);
        }

        //#MC#
        /// <summary>
        /// Closes the air solenoid.
        /// </summary>
        public static void CloseAirSolenoid()
        {
            DIOH.WriteDigitalLine(7, false);
        }


        //#LP#
        /// <summary>
        /// Call to halt all machinery.
        /// </summary>
        public static void StopAll()
        {
            StopHead();
            StopGenerator();
        }

        //#LP#
        /// <summary>
        /// Call to halt 4Ws Head.
        /// </summary>
        public static void StopHead()
        {
            DIOH.QC.HaltAndReset(Controllers.HeadXMotion); // both 
        }

        //#LP#
        /// <summary>
        /// Call to halt the load generator.
        /// </summary>
        public static void StopGenerator()
        {
            DIOH.QC.HaltAndReset(Controllers.LoadGenerator);
        }

        //#MC#
        /// <summary>
        /// Resets the specified controller.
        /// </summary>
        /// <param name="Controller">0:Head, 1:Generator</param>
        public static void RestartController(Controllers Controller)
        {
            //ON OFF RESET ON
            DIOH.QC.RestartController(Controller);
        }

        //#MC#
        /// <summary>
        /// Call to restart all controllers. This is complete and does all necessary actions. Possibly a slow call.
        /// </summary>
        public static void RestartControllersFast()
        {
            RestartController(Controllers.HeadXMotion);
            // This waits 20 ms between restarting the head and the generator controllers.
            System.Threading.Thread.Sleep(20);
            RestartController(Controllers.LoadGenerator);
        }

        //#MC# Directly uses <see cref="MoveGeneratorHigh"/>?
        /// <summary>
        /// Calibrate Generator. Bumps the LG Indicator.
        /// </summary>
        public static void FindGeneratorHigh(double velocity, double factor = 1)
        {
            MoveGeneratorHigh(1000, velocity, factor);
            // This clears the halt after the move, since driving into the high bump or limit is
            // expected to halt the controller.
            DIOH.QC.ClearEmergencyHalt();
        }

        //#MC#
        /// <summary>
        /// Call to find the "low" position of the generator. This is the position where it's running close to empty.
        /// </summary>
        public static void FindGeneratorLow(double? TargetZLoad = null)
        {
            MoveGeneratorLow(1000, 10, TargetZLoad);
            DIOH.QC.ClearEmergencyHalt(); //clear protection flags
        }

        //#MC# NoOp since UseNVRAM==false?
        public static void StoreProgram(string[] ProgramLines, int NVRAMAddress)
        {
        }

        //#MC# NoOp since NVRAM is empty?
        public static void RunProgram(int NVRAMAddress)
        {
        }

        /// <summary>
        /// Call to move the head to the Left
        /// </summary>
        /// <param name="distance">In microns</param>
        /// <param name="velocity">In microns/sec</param>
        /// <param name="AMUFactor">define </param>
        public static void MoveHeadLeft(double distance, double velocity, double AMUFactor = 1, bool Blocking = true)
        {
            // Zero and negative distances return before any limit-switch check is added, so no
            // check is left registered for a move that never happens.
            if (distance <= 0) return;
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadLeft, "MoveHeadLeft()");

            int DMU = CalculateHeadDistanceMU(distance);
            int VMU = CalculateHeadVelocityMU(velocity);
            // Acceleration defaults to half the velocity value, and AMUFactor scales it. For
            // example, VMU 2536398 with factor 1 gives AMU 1268199.
            int AMU = (int)(CalculcateHeadAccelerationMU(VMU) * AMUFactor);

            // A left move is a negative count. The limit check is removed only after MoveHead
            // returns, and MoveHead blocks until the move completes or times out.
            MoveHead(-DMU, VMU, AMU, Blocking);
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadLeft, "MoveHeadLeft()");
        }

        /// <summary>
        /// Call to move the head to the Right
        /// </summary>
        /// <param name="distance">In microns</param>
        /// <param name="velocity">In microns/sec</param>
        public static void MoveHeadRight(double distance, double velocity, double AMUFactor = 1, bool Blocking = true)
        {
            if (distance <= 0) return;
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadRight, "MoveHeadRight()");

            int DMU = CalculateHeadDistanceMU(distance);
            int VMU = CalculateHeadVelocityMU(velocity);
            int AMU = (int)(CalculcateHeadAccelerationMU(VMU) * AMUFactor);

            MoveHead(DMU, VMU, AMU, Blocking);

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadRight, "MoveHeadRight");
        }

        // move Head command
        //#MC# NoOp
        public static String MoveHeadCommand(double distance, double velocity)
        {
            int DMU = CalculateHeadDistanceMU(distance);
            int VMU = CalculateHeadVelocityMU(velocity);
            int AMU = CalculcateHeadAccelerationMU(VMU);

            // Same field order as the packet built in MoveHead, but without the trailing carriage
            // returns. It is only returned as text and never sent here.
            return "135 " + (HeadPolarity * DMU).ToString() + " " + AMU.ToString() + " " + VMU.ToString() + " 0 0";
        }

        //#MC#
        /// <summary>
        /// Clears PSWs and sends a move command to the head. 
        /// Clears the halt again if the command times out.
        /// </summary>
        /// <param name="DMU"></param>
        /// <param name="VMU"></param>
        /// <param name="AMU"></param>
        /// <param name="Blocking"></param>
        private static void MoveHead(int DMU, int VMU, int AMU, bool Blocking)
        {
            // The PSW is cleared twice before the move. If a limit flag is still latched, sending
            // the command would halt the controller.
            ClearPSW(Controllers.HeadXMotion); //if head is at limit, this will halt QC. Therefore clear.
            ClearPSW(Controllers.HeadXMotion); //if head is at limit, this will halt QC. Therefore clear.

            // The head move string is "135 distance accel velocity 0 0". The distance sign is
            // flipped by HeadPolarity, so a negative DMU from MoveHeadLeft becomes positive when
            // polarity is -1.
            String Command = "135" + " " + (HeadPolarity * DMU).ToString() + " " + AMU.ToString() + " " + VMU.ToString() + " 0 0 \r\r";

            if (DIOH.QC.SendPacket(Controllers.HeadXMotion, Command))
                if (WaitUntilCommandComplete(Controllers.HeadXMotion, BackCalcHeadTime(VMU, DMU, Motor.LateralMotor)) == ControllerResponse.TimeOut)
                {
                    DebugConsole.WriteLine("Clearing false halt");
                    ClearLimitSwitches();
                    ClearEmergencyHalt(false);
                    Thread.Sleep(100);
                    ClearPSWFast(Controllers.HeadXMotion);
                    Thread.Sleep(100);
                    ClearEmergencyHalt(false);
                }

            ClearPSW(Controllers.HeadXMotion);      //clear protection flags
            ClearPSW(Controllers.HeadXMotion);      //clear protection flags
        }

        //#MC#
        public static uint PreCalculateGeneratorLoad(double StartLoad, double TargetLoad, double ScratchDistance, double ScratchVelocity, double MHC)
        {
            // This gives the generator count distance as load change × 3.5 × MHC, made positive.
            // For example, start 0, target 100 and MHC 10 gives 3500.
            return (uint)(Math.Abs((int)(((TargetLoad - StartLoad) * 3.5) * MHC)));
        }

        //#MC#
        public static uint CalculateMhc(double StartLoad, double TargetLoad, double DMU)
        {
            // This inverts the formula above to get counts per (load × 3.5), made positive. For
            // example, a DMU of 3500 over a load change of 100 gives 10. It divides by zero when
            // the start and target loads are equal.
            return (uint)Math.Abs(DMU / (((TargetLoad - StartLoad) * 3.5)));
        }

        //#MC# machine functions and consant in use? :-o        
        public static String IncreaseGeneratorLoad(double StartLoad, double TargetLoad, double ScratchDistance, double ScratchVelocity, double MHC)
        {
            double ScratchTime = ScratchDistance / ScratchVelocity;

            // DMU keeps its sign here, unlike PreCalculateGeneratorLoad. A falling load gives a
            // negative count before polarity is applied.
            int DMU = (int)((TargetLoad - StartLoad) * 3.5 * MHC);                                      // dist in mm to go from firt voltage to second
            // ScratchTime in seconds times 8333 is sent as the velocity field. For example, 10 mm
            // at 1 mm/s gives 83330.
            int GMU_SECONDS = (int)Math.Floor((ScratchTime * (8333.0)));                               //  DMU_ / Time

            string command = "";

            // Both branches build the same "177" command with a fixed 83 in the acceleration
            // field, so ScratchDistance only affects the velocity field through ScratchTime. A
            // zero ScratchVelocity gives an infinite time, and the int cast of that is undefined.
            if (ScratchDistance <= 0)
                {
                    command = "177 " + (LoadGeneratorPolarity * DMU).ToString() + " 83 " + (GMU_SECONDS).ToString() + " 0 0 ";
               }
            else
                {
                    command = "177 " + (LoadGeneratorPolarity * DMU).ToString() + " 83 " + GMU_SECONDS.ToString() + " 0 0 ";
            }

            return command;
        }


        //#MC#
        public static void SendPacketUnwatched(String Command, int TestTime) //no timeouts
        {
            // The command is sent without waiting for completion, so these limit checks are
            // removed right after sending while the motion may still be running.
            DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorHigh, "SendPacketUnwatched");
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadRight, "SendPacketUnwatched");
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadLeft, "SendPacketUnwatched");

            ClearPSWFast(Controllers.HeadXMotion);
            ClearPSWFast(Controllers.HeadXMotion);

            DIOH.QC.SendCommand(Command, false);

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorHigh, "SendPacketUnwatched");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadRight, "SendPacketUnwatched");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadLeft, "SendPacketUnwatched");
        }

        //#MC#
        public static void SendPacketFast(String Command, int TestTime) //no timeouts
        {
            DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorHigh, "SendPacketFast");
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadRight, "SendPacketFast");
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadLeft, "SendPacketFast");

            ClearPSWFast(Controllers.HeadXMotion);
            ClearPSWFast(Controllers.HeadXMotion);

            // The wait runs only if the send succeeded. The head controller is polled even for
            // commands sent to other axes.
            if (DIOH.QC.SendCommand(Command, false))
                WaitUntilCommandCompleteFast(Controllers.HeadXMotion, TestTime);

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorHigh, "SendPacketFast");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadRight, "SendPacketFast");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadLeft, "SendPacketFast");
        }

        //#MC#
        public static void SendPacket(String Command, int TestTime)
        {
            DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorHigh, "SendPacket");
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadRight, "SendPacket");
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadLeft, "SendPacket");

            ClearPSW(Controllers.HeadXMotion);
            ClearPSW(Controllers.HeadXMotion);

            if (DIOH.QC.SendCommand(Command, false))
                WaitUntilCommandComplete(Controllers.HeadXMotion, TestTime);

            ClearPSW(Controllers.HeadXMotion);       //clear protection flags
            ClearPSW(Controllers.HeadXMotion);

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorHigh, "SendPacket");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadRight, "SendPacket");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadLeft, "SendPacket");
        }

        /// <summary>
        /// Packet Both Sides and Wait.
        /// </summary>
        /// <param name="LoadCommand"></param>
        /// <param name="DelayMsSeconds"></param>
        /// <param name="HeadCommand"></param>
        /// <param name="Wait"></param>
        public static void SendPacket(String LoadCommand, int DelayMsSeconds, String HeadCommand, int TestTime, bool Wait, bool NoMatterWhat = false)
        {
            DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorHigh, "SendPacket");
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadRight, "SendPacket");
            DIOH.AddLimitSwitchCheck(LimitSwitch.HeadLeft, "SendPacket");

            ClearPSW(Controllers.HeadXMotion); //with the introduction of automatic clearing Nov 2012, up to here is probably redundant.
            ClearPSW(Controllers.HeadXMotion);       //clear protection flags
            ClearPSW(Controllers.LoadGenerator);
            ClearPSW(Controllers.LoadGenerator);       //clear protection flags


            Console.WriteLine(HeadCommand);
            DIOH.QC.SendCommand(HeadCommand, NoMatterWhat);

            if (LoadCommand != null)
            {
                // The head command goes first, and the load command waits at least 15 ms after it
                // so the head is already moving when loading starts.
                Thread.Sleep(Math.Max(DelayMsSeconds, 15)); //give the head some time to accelerate a little
                Console.WriteLine(LoadCommand);
            }


            // The non-short-circuit & means the load command is always sent, even when Wait is
            // false. A null LoadCommand still reaches SendCommand.
            if (DIOH.QC.SendCommand(LoadCommand, NoMatterWhat) & Wait)
                Thread.Sleep(TestTime);

            // Both axes are halted when this method ends whether or not it waited, so a move that
            // should outlast this call must use Wait with a TestTime that covers it.
            DIOH.QC.Halt(Controllers.HeadXMotion);   // directly from SF4API
            DIOH.QC.Halt(Controllers.LoadGenerator);

            ClearPSW(Controllers.HeadXMotion);       //clear protection flags
            ClearPSW(Controllers.HeadXMotion);       //clear protection flags
            ClearPSW(Controllers.LoadGenerator);       //clear protection flags
            ClearPSW(Controllers.LoadGenerator);       //clear protection flags

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorHigh, "SendPacket");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadRight, "SendPacket");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadLeft, "SendPacket");
        }

        /// <summary>
        /// Call to clear the communication object (QCControl)'s messages.
        /// </summary>
        public static void ClearQcComMessages()
        {
            DIOH.QC.ClearMessages(); // both 
        }

        //#LP#
        public static ControllerResponse WaitUntilCommandComplete(Controllers Controller, int MaxWaitTime)
        {
            ClearQcComMessages(); // both

            // The wait allows 20% over the expected time plus a fixed 400 ms, so a 10000 ms move
            // may run up to 12400 ms before it is treated as a timeout. Math.Abs keeps a negative
            // input from producing an immediate timeout.
            MaxWaitTime = Math.Abs((int)((MaxWaitTime * 1.2) + 400));

            DebugConsole.WriteLine("WUCC: MaxWaitTime Re-Calc: " + (MaxWaitTime).ToString());

            bool Waiting = true;
            ControllerResponse Response = ControllerResponse.NAK;

            DateTime start = DateTime.Now;

            String ls = DIOH.LimitSwitchList();
            DIOH.QC.LogMessage(" WUCC: " + ls + " for " + Controller.ToString());
            DebugConsole.WriteLine(" WUCC: " + ls + " for " + Controller.ToString());
            while (Waiting)
            {
                // The halt flag is checked before each poll, so a halt raised elsewhere ends the
                // wait without waiting for a controller reply. The caller then gets the response
                // stored with the halt rather than the last polled one.
                if (IsEmergencyHaltSet())  // both
                {
                    //this could happen once controller took back control without sending a complete message to 
                    //Control.
                    DebugConsole.WriteLine("Emergency halt set: " + DIOH.QC.CurrentPacket);
                    return (DIOH.QC.EmergencyHaltResponse);
                }

                Thread.Sleep(100);
                Response = DIOH.QC.POR(Controller);

                TimeSpan span = DateTime.Now - start;

                // Emergency halt and load-limit responses return normally so the caller can
                // recover. Crash and enclosure responses throw instead, and this loop leaves the
                // machine as it is when that happens.
                if ((Response == ControllerResponse.EmergencyHalt) ||
                    (Response == ControllerResponse.GeneratorCrash) ||
                    (Response == ControllerResponse.HeadCrash) ||
                    (Response == ControllerResponse.LoadLimitExceeded) ||
                    (Response == ControllerResponse.EnclosureHalt))
                {
                    Waiting = false;
                    if ((Response == ControllerResponse.GeneratorCrash) ||
                        (Response == ControllerResponse.HeadCrash) ||
                        (Response == ControllerResponse.EnclosureHalt))
                    {
                        DebugConsole.WriteLine("unrecoverable error: " + DIOH.QC.CurrentPacket);
                        throw new Exception("Unrecoverable Error");
                    }
                    DebugConsole.WriteLine("halt or crash: " + DIOH.QC.CurrentPacket);
                    return (DIOH.QC.EmergencyHaltResponse);
                }
                else if (Response == ControllerResponse.CommandError)
                {
                    DebugConsole.WriteLine(" WUCC: Command Error: " + DIOH.QC.CurrentPacket);
                    DIOH.QC.LogMessage(" WUCC: Command Error: " + DIOH.QC.CurrentPacket);
                }
                else if (Response == ControllerResponse.CommandComplete)
                {
                    DebugConsole.WriteLine(" WUCC: CommandComplete: " + DIOH.QC.CurrentPacket);
                    Waiting = false;
                }
                else if (span.TotalMilliseconds > MaxWaitTime)
                {
                    Waiting = false;
                    DIOH.SetAllLimitSwitches();
                    EmergencyHalt("Scratch4Primitive.WaitUntilCommandComplete");
                    DIOH.QC.LogMessage(" WUCC: Wait Timeout: " + span.TotalMilliseconds.ToString() + " " + MaxWaitTime.ToString() + " " + DIOH.QC.CurrentPacket);
                    return (ControllerResponse.TimeOut);
                }
                // showRT is a shared static countdown, so the progress line is printed every 20
                // polls, about every 2 s, across all waits. Only the first print after startup
                // comes after 5 polls.
                showRT--;
                if (showRT <= 0)
                {
                    DebugConsole.WriteLine("RT: " + MaxWaitTime.ToString() + " ?> " + span.TotalMilliseconds.ToString());
                    showRT = 20;
                }
            }

            DebugConsole.WriteLine("return status " + Response.ToString());
            return (Response);
        }

        //#MC#
        public static ControllerResponse WaitUntilCommandCompleteFast(Controllers Controller, int MaxWaitTime)
        {
            ClearQcComMessages(); // both

            // The fast variant allows 50% over plus 400 ms, so a 1000 ms TestTime waits up to 1900
            // ms.
            MaxWaitTime = Math.Abs((int)((MaxWaitTime * 1.5) + 400));

            bool Waiting = true;
            ControllerResponse Response = ControllerResponse.NAK;

            DateTime start = DateTime.Now;

            String ls = DIOH.LimitSwitchList();
            DIOH.QC.LogMessage(" WUCCF: " + ls);
            while (Waiting)
            {
                if (IsEmergencyHaltSet())    // both
                {
                    return (DIOH.QC.EmergencyHaltResponse);
                }

                Thread.Sleep(100);
                Response = DIOH.QC.POR(Controller);
                // Unlike the normal wait, this one resets the protection status word after every
                // poll, so a latched protection flag does not end the wait. EnclosureHalt is not
                // in this list, and nothing here throws on a crash.
                DIOH.QC.ResetPSW(Controller);

                TimeSpan span = DateTime.Now - start;

                if ((Response == ControllerResponse.EmergencyHalt) ||
                    (Response == ControllerResponse.GeneratorCrash) ||
                    (Response == ControllerResponse.HeadCrash) ||
                    (Response == ControllerResponse.LoadLimitExceeded))
                {
                    Waiting = false;
                    return (DIOH.QC.EmergencyHaltResponse);
                }
                else if (Response == ControllerResponse.CommandError)
                {
                    DebugConsole.WriteLine(" WUCCF: Command Error: " + DIOH.QC.CurrentPacket);
                    DIOH.QC.LogMessage(" WUCCF: Command Error: " + DIOH.QC.CurrentPacket);
                }
                else if (Response == ControllerResponse.CommandComplete)
                {
                    Waiting = false;
                }
                else if (span.TotalMilliseconds > MaxWaitTime)
                {
                    Waiting = false;
                    EmergencyHalt("Scratch4Primitive.WaitUntilCommandCompleteFast");
                    DebugConsole.WriteLine(" WUCCF: Wait Timeout: " + span.TotalMilliseconds.ToString() + " " + MaxWaitTime.ToString() + " " + DIOH.QC.CurrentPacket);
                    DIOH.QC.LogMessage(" WUCCF: Wait Timeout: " + span.TotalMilliseconds.ToString() + " " + MaxWaitTime.ToString() + " " + DIOH.QC.CurrentPacket);
                    return (ControllerResponse.TimeOut);
                }
            }

            return (Response);
        }

        /// <summary>
        /// Sets the current posoition of the generator as the zero (no matter how far from the limit) and allows the program to operate.
        /// </summary>
        //#MC#
        public static void ZeroGeneratorEncoder()
        {
            DIOH.QC.ZeroEncoder(Controllers.LoadGenerator);
        }

        //#MC#
        public static void ZeroHeadEncoder()
        {
            DIOH.QC.ZeroEncoder(Controllers.HeadXMotion);
        }

        //#MC#
        /// <summary>
        /// Call to reset the load generator encoder position and move the generator to position dead zero. Requires that hardware limit switch must be moved to destination position.
        /// </summary>
        public static void ZeroLoadGeneratorReturnToZero()
        {
            DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorLow, "ZeroLoadGeneratorPosition");
            // The high-limit check is added only when that switch is not already active, so a
            // generator already sitting on it can still move off.
            if (!SDD.ReadGeneratorLimitHigh())
                DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorHigh, "ZeroLoadGeneratorPosition");

            ClearPSW(Controllers.HeadXMotion); //if head is at limit, this will halt QC. Therefore clear.
            ClearPSW(Controllers.LoadGenerator);       //clear protection flags


            // Command 134 with distance 0 sends the generator to encoder zero at the fixed accel
            // and velocity fields. The wait uses LastMotionTime as left by the last generator
            // move.
            String Command = "134 0 " + "95443572 190887145 0 0\r\r";

            if (DIOH.QC.SendPacket(Controllers.LoadGenerator, Command))
                WaitUntilCommandComplete(Controllers.LoadGenerator, LastMotionTime);

            ClearPSW(Controllers.LoadGenerator);       //clear protection flags
            ClearPSW(Controllers.HeadXMotion); //clear protection flags

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorLow, "ZeroLoadGeneratorPosition");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorHigh, "ZeroLoadGeneratorPosition");
        }

        /// <summary>
        /// Call to find the Generator's home position.
        /// </summary>
        //#MC#
        public static void FindGeneratorHighByRate(int rate)
        {
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorLow, "FindGeneratorHighByRate");
            DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorHigh, "FindGeneratorHighByRate");

            DIOH.ZOrientation = BumpOrientation.High;

            int DMU = (int)(DmuFactor * 1000);
            // Velocity is scaled from the rate by fixed constants. With DmuFactor 820, DMU is
            // 820000, and rate 1 gives VMU = floor(820000 / 7731428.57 × 3221226) = 341642, with
            // AMU 170821.
            int VMU = (int)Math.Floor(((double)DMU * rate) / 7.73142857E6 * 3.221226E6);

            DebugConsole.WriteLine("Find Generator High by Rate: DMU: " + DMU.ToString() + " VMU: " + VMU.ToString());

            int AMU = (int)Math.Floor(VMU / 2.0);

            // LastMotionTime also sets the timeout MoveGenerator passes to
            // WaitUntilCommandComplete, which here is 12000 × 1.2 + 400 = 14800 ms.
            LastMotionTime = 12000; // this is so that logs provide a meaningful READLITERAL of the time. It's not USED.

            MoveGenerator(DMU, VMU, AMU);

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorHigh, "FindGeneratorHighByRate");
        }

        //#MC#
        /// <summary>
        /// Call to select a generator movement, the order of the parameters matters.
        /// </summary>
        /// <param name="DMU"></param>
        /// <param name="VMU"></param>
        /// <param name="AMU"></param>
        private static void MoveGenerator(int DMU, int VMU, int AMU, bool MAV = false)
        {
            ClearPSW(Controllers.HeadXMotion); //if head is at limit, this will halt QC. Therefore clear.
            ClearPSW(Controllers.LoadGenerator);       //clear protection flags
            ControllerResponse status;

            String Command;
            // With MAV set, command 134 moves to an absolute position, so DMU 0 returns to zero.
            // Otherwise 135 moves relative by DMU.
            String motionType = MAV ? "134 " : "135 ";

            Command = motionType + (LoadGeneratorPolarity * DMU).ToString() + " " + AMU.ToString() + " " + VMU.ToString() + " 0 0";

            DIOH.QC.LogMessage(" MG: " + Command);
            DebugConsole.WriteLine(" MG: " + Command);

            status = ControllerResponse.ACK;

            if (DIOH.QC.SendPacket(Controllers.LoadGenerator, Command))
            {
                status = WaitUntilCommandComplete(Controllers.LoadGenerator, LastMotionTime);
                DIOH.QC.LogMessage(" MG: Wait complete: " + status.ToString());
            }

            // On a generator crash the PSW is left uncleared. WaitUntilCommandComplete throws on a
            // crash, so this branch is reached with that status only if the throw changes.
            if (status != ControllerResponse.GeneratorCrash) // the Crash code already does this.
            {
                ReadPSW(Controllers.LoadGenerator, 1);
                ClearPSW(Controllers.HeadXMotion);
                ClearPSW(Controllers.LoadGenerator);
            }
        }

        /// <summary>
        /// Call to return the load generator to its rest position.
        /// </summary>
        /// <param name="rate">Controls velocity and acceleration.</param>
        //#MC#
        public static void LoadGeneratorReturnToZeroByRate(int rate)
        {
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorHigh, "ZeroLoadGeneratorPositionByRate");
            DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorLow, "ZeroLoadGeneratorPositionByRate");

            int DMU = (int)(DmuFactor * 1000);
            int VMU = (int)(Math.Floor((double)DMU * rate / 7.73142857E6 * 3.221226E6));
            int AMU = (int)Math.Floor(VMU / 2.0);

            Console.WriteLine("Start ZLGPbR");
            MoveGenerator(0, VMU, AMU, true);
            Console.WriteLine("Stop ZLGPbR");

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorLow, "ZeroLoadGeneratorPositionByRate");
        }

        /// <summary>
        /// Call to move the generator down to a lower position.
        /// </summary>
        /// <param name="distance">In microns</param>
        /// <param name="velocity">In microns/sec</param>
        public static void MoveGeneratorLow(double distance, double velocity, double? TargetZLoad = null)
        {
            DebugConsole.WriteLine("Move generator low.");

            if (distance <= 0) return;

            DIOH.ZOrientation = BumpOrientation.Low;
            if (TargetZLoad.HasValue)
            {
                SetLoadLimit(Sensors.ZLoad, TargetZLoad.Value, BumpOrientation.Low);
            }

            DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorLow, "MoveGeneratorLow");

            int DMU = (int)(distance * DmuFactor);
            // Lowering ignores the velocity argument and always uses the fixed high speed and
            // acceleration.
            int VMU = 100000000; //for lowering, just crank as quickly away from hard limit as possible
            int AMU = 5000000;

            LastMotionTime = 12000;

            MoveGenerator(-DMU, VMU, AMU);

            // ZOrientation is set back to High after lowering, even if a load limit was set with
            // Low orientation. The load limit itself stays set until ResetLoadLimit.
            DIOH.ZOrientation = BumpOrientation.High;

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorLow, "MoveGeneratorLow");
        }

        /// <summary>
        /// Call to move the generator up to a higher position.
        /// </summary>
        /// <param name="distance">In microns.</param>
        /// <param name="velocity">In microns/sec</param>
        //#MC#
        public static void MoveGeneratorHigh(double distance, double velocity, double factor = 1)
        {
            if (distance <= 0) return;

            DIOH.ZOrientation = BumpOrientation.High;
            DIOH.AddLimitSwitchCheck(LimitSwitch.GeneratorHigh, "MoveGeneratorHigh");

            int DMU = (int)(distance * DmuFactor);

            DebugConsole.WriteLine("VMU: " + velocity.ToString() + " " + factor.ToString());
            // Velocity times factor is scaled by 1e7. Values above about 214.7 overflow int and
            // give an undefined result, since this runs in unchecked context.
            int VMU = (int)(10000000 * velocity * factor);
            int AMU = 5000000;

            LastMotionTime = 12000;

            MoveGenerator(DMU, VMU, AMU);

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.GeneratorHigh, "MoveGeneratorHigh");
        }

        //#MC#
        /// <summary>
        /// Zero Head Position.
        /// </summary>
        public static void ZeroHeadPosition()
        {
            // Only head limits that are not already active are watched, so the head can leave a
            // switch it is resting on while driving to zero.
            if (!SDD.ReadHeadLimitRight())
                DIOH.AddLimitSwitchCheck(LimitSwitch.HeadRight, "ZeroHeadPosition");
            if (!SDD.ReadHeadLimitLeft())
                DIOH.AddLimitSwitchCheck(LimitSwitch.HeadLeft, "ZeroHeadPosition");

            ClearPSW(Controllers.HeadXMotion);
            Thread.Sleep(20);

            String Command = "134 0 " + "75443572 90887145 0 0\r\r"; // fast, direct to zero

            if (DIOH.QC.SendPacket(Controllers.HeadXMotion, Command))
                WaitUntilCommandComplete(Controllers.HeadXMotion, LastMotionTime);

            ClearPSW(Controllers.HeadXMotion);

            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadRight, "ZeroHeadPosition");
            DIOH.RemoveLimitSwitchCheck(LimitSwitch.HeadLeft, "ZeroHeadPosition");
        }

        //#MC# machine functions and consant in use?!? :-O
        /// <summary>
        /// Call it determine SVU per millimeter.
        /// </summary>
        /// <param name="motor">Motor.LateralMotor, or Motor.GeneratorMotor.</param>
        /// <returns>SVU Per millimeter.</returns>
        public static double SvuPerMms(Motor motor)
        {
            // These defaults apply only when motor is neither LateralMotor nor GeneratorMotor.
            // Both named cases overwrite them from the public static settings.
            double maxRpm = 4000.0; // max allowable rpm to keep motor inside optimal band (user program should check this)
            double screwLeadMm = 12.7; // worst case scenario for slowest screw in system (user program should do some of own checking)

            switch (motor)
            {
                case Motor.LateralMotor:
                    maxRpm = Scratch4Primitive.LateralMaxRpm;
                    screwLeadMm = Scratch4Primitive.LateralLeadMm;
                    break;
                case Motor.GeneratorMotor:
                    maxRpm = Scratch4Primitive.GeneratorMaxRpm;
                    screwLeadMm = Scratch4Primitive.GeneratorLeadMm;
                    break;
            }

            // Velocity commands are scaled so that int.MaxValue speed units equals maxRpm. For
            // example, with the 4000 rpm and 12.7 mm lead defaults, svu = 536870.9 per rpm,
            // svuPerS = 32212254.8 and svuPerMms is about 2536398. Changing maxRpm or the lead
            // changes every velocity sent to the lateral or generator motor.
            int maxRpmRange = int.MaxValue; // up to 2,147,483,647 SVU can be sent for speed command to QCpro.. no more no less.
            double svu = maxRpmRange / maxRpm;
            double svuPerS = svu * 60.0;
            double svuPerMms = svuPerS / screwLeadMm;

            DebugConsole.WriteLine("maxRpm: " + maxRpm.ToString() + " screwLeadMm: " + screwLeadMm.ToString() + " maxRpmRange: " + maxRpmRange.ToString() + " svu: " + svu.ToString() + " svuPerS: " + svuPerS.ToString() + " svuPerMms: " + svuPerMms.ToString());
            return svuPerMms;
        }
        //#MC# private...
        /// <summary>
        /// Call to calculate speed-encoder-units for the head per millmeters per second.
        /// </summary>
        /// <param name="mms"></param>
        /// <returns></returns>
        private static int CalculateHeadVelocityMU(double mms)
        {
            int CHVMU;
            // The catch only covers exceptions from the conversion or logging. A NaN or
            // out-of-range double cast to int does not throw in unchecked context.
            try
            {
                CHVMU = (int)Math.Round(mms * Scratch4Primitive.SvuPerMms(Motor.LateralMotor));
            }
            catch
            {
                CHVMU = 0;
            }
            DebugConsole.WriteLine("mms: " + mms.ToString() + " SvuPerMms():" + SvuPerMms(Motor.LateralMotor).ToString());
            // The result is always non-negative, so direction must come from the sign of the
            // distance.
            return (Math.Abs(CHVMU));
        }

        //#MC#
        public static double CountsPerMm(Motor motor)
        {
            double screwLeadMm = 12.7; // worst case scenario for slowest screw in system (user program should do some of own checking)
            double countsPerRevMotor = 16000.0; // depends on motor sensor

            switch (motor)
            {
                case Motor.LateralMotor:
                    screwLeadMm = Scratch4Primitive.LateralLeadMm;
                    countsPerRevMotor = Scratch4Primitive.LateralCountsPerRev;
                    break;
                case Motor.GeneratorMotor:
                    screwLeadMm = Scratch4Primitive.GeneratorLeadMm;
                    countsPerRevMotor = Scratch4Primitive.GeneratorCountsPerRev;
                    break;
            }

            DebugConsole.WriteLine("countsPerRev: " + countsPerRevMotor.ToString() + " screwLeadMm: " + screwLeadMm.ToString());

            // Encoder counts per millimetre of travel. With 16000 counts per rev and a 12.7 mm
            // lead this is about 1259.84 counts/mm, so 1 mm becomes 1260 counts after rounding in
            // CalculateHeadDistanceMU.
            return (countsPerRevMotor / screwLeadMm);
        }

        //#MC#
        public static int CalculateHeadDistanceMU(double mm)
        {
            int CHDMU;
            try
            {
                DebugConsole.WriteLine("mm: " + mm.ToString() + " CountsPerMm: " + CountsPerMm(Motor.LateralMotor).ToString());
                DebugConsole.WriteLine("Move counts: " + ((int)Math.Round((mm * Scratch4Primitive.CountsPerMm(Motor.LateralMotor)))).ToString());
                CHDMU = (int)Math.Round((mm * Scratch4Primitive.CountsPerMm(Motor.LateralMotor)));
            }
            catch
            {
                CHDMU = 0;
            }
            return CHDMU;
        }


        //#MC#
        private static int BackCalcHeadTime(int VMU, int DMU, Motor motor)
        {
            // This inverts the distance and velocity conversions to get the expected move time in
            // milliseconds. For example, DMU 12598 is 10 mm, and VMU 2536398 is 1 mm/s, giving
            // 10000 ms. The result is passed to WaitUntilCommandComplete as the base timeout.
            double mm = DMU / CountsPerMm(motor);
            double vel = VMU / SvuPerMms(motor);
            DebugConsole.WriteLine("DMU: " + DMU.ToString() + " mm: " + mm.ToString() + " HeadVMU: " + VMU.ToString() + " vel: " + vel.ToString() + " time: " + ((int)((mm / vel) * 1000)).ToString());
            // Math.Abs is needed because MoveHeadLeft passes a negative DMU, which would otherwise
            // give a negative wait time.
            return (int)Math.Abs((mm / vel) * 1000);
        }

        //#MC# private...
        private static int CalculcateHeadAccelerationMU(int VMU)
        {
            if (VMU < 0)
                return (0);

            int aMu;

            try
            {
                aMu = (int)Math.Floor(VMU / 2.0);
            }
            catch
            {
                aMu = 0;
            }
            return (Math.Abs(aMu));
        }

        /// <summary>
        /// Call to calculate the number of speed encoder units required to move the load generator a certain distance in a certain time. THIS IS A KEY FUNCTION when profile are true functions of time and each scan line must be timed precisely.
        /// </summary>
        /// <param name="mm">Millimeters</param>
        /// <param name="scratchTestTime">seconds</param>
        /// <returns>Speed Encoder Units.</returns>
        //#MC# 
        private static int CalculateGeneratorVelocityMU(double mm, double scratchTestTime)
        {
            // Inputs outside 0–60 s or 0–600 mm return 0 rather than a speed. A time of exactly 0
            // passes the check and divides by zero.
            if (scratchTestTime < 0 || scratchTestTime > 60)
                return (0);
            if (mm < 0 || mm > 600)
                return (0);

            int gVmu;

            try
            {
                gVmu = (int)Math.Round(mm / (8000.0 * scratchTestTime) * 32212260.0);
            }
            catch
            {
                gVmu = 0;
            }
            return (gVmu);
        }

        /// <summary>
        /// Call to calculate the distance which must be put on the generator encoder's counter to move a certain load range.
        /// </summary>
        /// <param name="startLoad">In grams</param>
        /// <param name="endLoad">In grams</param>
        /// <returns></returns>
        //#MC# 
        private static int CalculateGeneratorDistanceMU(double startLoad, double endLoad, double MHC)
        {
            // This returns 0 unless startLoad ≥ endLoad and both are non-negative, so any result
            // is zero or negative. For example, start 100, end 50 and MHC 10 gives -1750.
            if (startLoad < endLoad || startLoad < 0 || endLoad < 0)
                return (0);

            int DMU;

            try
            {
                DMU = (int)Math.Round((endLoad - startLoad) * 3.5 * MHC);
            }
            catch
            {
                DMU = 0;
            }
            return (DMU);
        }


        /// <summary>
        /// Call to calculate the acceleration to use with the generator move for various scenarios.
        /// </summary>
        /// <param name="VMU"></param>
        /// <returns></returns>
        //#MC# 
        private static int CalculateGeneratorAccelerationMU(int VMU)
        {
            // Generator acceleration uses the same rule as the head: half the velocity, floored.
            return (CalculcateHeadAccelerationMU(VMU));
        }
    }
}
