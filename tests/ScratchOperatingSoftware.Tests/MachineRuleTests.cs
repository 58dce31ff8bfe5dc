/*
 * Drives the controller, digital I/O and sensor objects of the one shared window directly, without
 * its buttons, to check each safety and data rule on its own. Each test latches or arms something
 * and then undoes it, clearing the halt last, because every later test runs on the same machine
 * and would find its sends refused.
 */
using System;
using System.Linq;
using System.Threading;
using ScratchOperatingSoftware;
using Xunit;
using static ScratchOperatingSoftware.Tests.Machine;

namespace ScratchOperatingSoftware.Tests
{
    /// <summary>
    /// The rules the operations rest on: the halt latch, polling, limit switches, load limits,
    /// capture and the depth tare, through the machine the window started.
    /// </summary>
    public class MachineRuleTests
    {
        private static QCControl QC { get { return Window.DIOH.QC; } }

        [Fact]
        public void HaltLatchRefusesSendsUnlessNoMatterWhat()
        {
            QC.EmergencyHalt(ControllerResponse.EmergencyHalt, "test");
            Assert.False(QC.SendPacket(Controllers.HeadXMotion, "1"));
            Assert.False(QC.SendCommand("@16 1", false));
            // A true second argument sends despite the latch, but a null command is refused even
            // then.
            Assert.True(QC.SendCommand("@16 1", true));
            Assert.False(QC.SendCommand(null, true));
            QC.ClearEmergencyHalt();
            Assert.True(QC.SendPacket(Controllers.HeadXMotion, "1"));
        }

        [Fact]
        public void PollMapsAMovingAndAFinishedAxis()
        {
            // An idle axis polls as complete; right after the move packet it polls in progress,
            // then complete within two seconds.
            Assert.Equal(ControllerResponse.CommandComplete, QC.POR(Controllers.HeadXMotion));
            Assert.True(QC.SendPacket(Controllers.HeadXMotion, Scratch4Primitive.MoveHeadCommand(1, 5)));
            Assert.Equal(ControllerResponse.CommandInProgress, QC.POR(Controllers.HeadXMotion));
            Assert.True(WaitUntil(() => QC.POR(Controllers.HeadXMotion) == ControllerResponse.CommandComplete, 2));
            // Moves back with the same arguments so the head's position input is where the other
            // tests expect it.
            Scratch4Primitive.MoveHeadLeft(1, 5);
        }

        [Fact]
        public void OnlyASetSwitchWhoseCheckIsArmedHalts()
        {
            Window.DIOH.SetAllLimitSwitches();
            // The pause gives the switch polling time to act: switches set with no check armed
            // must not halt.
            Thread.Sleep(100);
            Assert.False(QC.IsEmergencyHaltSet());
            Window.DIOH.ClearLimitSwitches();
            Window.DIOH.AddLimitSwitchCheck(LimitSwitch.Puncture, "test");
            Thread.Sleep(100);
            Assert.False(QC.IsEmergencyHaltSet());
            Window.DIOH.SetAllLimitSwitches();
            Assert.True(WaitUntil(QC.IsEmergencyHaltSet, 1));
            Assert.Equal(ControllerResponse.EmergencyHalt, QC.EmergencyHaltResponse);
            // The check is removed and the switches cleared before the halt, so the polling cannot
            // latch it again at once.
            Window.DIOH.RemoveLimitSwitchCheck(LimitSwitch.Puncture, "test");
            Window.DIOH.ClearLimitSwitches();
            QC.ClearEmergencyHalt();
        }

        [Fact]
        public void LoadLimitTripsInItsOrientationOnlyWhileChecking()
        {
            // Only this limit counts here: clear those that operations left behind.
            Array.Clear(Window.SDD.LoadLimits, 0, ControlStructure.ChannelCount);
            // The head's position input holds still while nothing moves.
            double Reading = Window.SDD.GetScaledTareData()[(int)Sensors.XPosition];
            // Sets one limit, waits a second for a halt, then removes the limit and the halt so
            // the next case starts clean. With a reading of 0.50, a High limit of 0.40 trips and
            // 0.60 does not; a Low limit of 0.60 trips and 0.40 does not.
            Action<double, BumpOrientation, bool> Expect = (Limit, Orientation, Trips) =>
            {
                Scratch4Primitive.SetLoadLimit(Sensors.XPosition, Limit, Orientation);
                Assert.Equal(Trips, WaitUntil(QC.IsEmergencyHaltSet, 1));
                Scratch4Primitive.ResetLoadLimit(Sensors.XPosition);
                QC.ClearEmergencyHalt();
            };
            Expect(Reading - 0.1, BumpOrientation.High, true);
            Expect(Reading + 0.1, BumpOrientation.High, false);
            Expect(Reading + 0.1, BumpOrientation.Low, true);
            Expect(Reading - 0.1, BumpOrientation.Low, false);
            // The response of the last trip stays readable after ClearEmergencyHalt.
            Assert.Equal(ControllerResponse.LoadLimitExceeded, QC.EmergencyHaltResponse);

            // Off, a reached limit does not trip.
            Scratch4Primitive.SetLoadLimit(Sensors.XPosition, Reading - 0.1, BumpOrientation.High);
            Window.DIOH.SetCheckLoadLimit(false, "test");
            // With checking off, the full second passes without a halt.
            Assert.False(WaitUntil(QC.IsEmergencyHaltSet, 1));
            Scratch4Primitive.ResetLoadLimit(Sensors.XPosition);

            // A limit set to clear on trigger is gone once it trips; another stays.
            Scratch4Primitive.SetLoadLimit(Sensors.XPosition, Reading - 0.1, BumpOrientation.High, true);
            // A 0 in LoadLimits means no limit, so the entry dropping to 0 shows the limit removed
            // itself.
            Assert.True(WaitUntil(() => Window.SDD.LoadLimits[(int)Sensors.XPosition] == 0, 1));
            Scratch4Primitive.ResetLoadLimit(Sensors.XPosition);
            Scratch4Primitive.SetLoadLimit(Sensors.XPosition, Reading - 0.1, BumpOrientation.High, false);
            Assert.True(WaitUntil(QC.IsEmergencyHaltSet, 1));
            // A limit that persists keeps its value after it trips.
            Assert.Equal(Reading - 0.1, Window.SDD.LoadLimits[(int)Sensors.XPosition]);
            Scratch4Primitive.ResetLoadLimit(Sensors.XPosition);
            QC.ClearEmergencyHalt();
        }

        [Fact]
        public void CaptureRecordsTaredValuesAndTheTestSignal()
        {
            // With XPosition tared and the head still, every captured XPosition value is 0 to six
            // places; channel 7 records the test signal, here 1.
            Scratch4Primitive.SetTareValues((int)Sensors.XPosition);
            Window.SDD.TestSignal = 1;
            Scratch4Primitive.StartDataCapture();
            Assert.NotEmpty(Window.SDD.DataCapture[0]);
            Thread.Sleep(100);
            Scratch4Primitive.EndDataCapture();
            Window.SDD.TestSignal = 0;
            Assert.All(Window.SDD.DataCapture[(int)Sensors.XPosition], v => Assert.Equal(0, v, 6));
            Assert.All(Window.SDD.DataCapture[7], v => Assert.Equal(1, v));
            Scratch4Primitive.EndDepthDataCapture();
        }

        [Fact]
        public void DepthTareIsSubtractedFromThePoints()
        {
            DepthGauge Gauge = Window.DIOH.NonContactDepth;
            // The first capture, with no tare, holds the reference points the tared capture is
            // compared to.
            Gauge.StartCaptureData();
            Thread.Sleep(100);
            Gauge.EndCaptureData("UNTARED", null, null);
            Gauge.StartCaptureData();
            // DataReady is false while a capture runs and true once it ends.
            Assert.False(Gauge.DataReady);
            Thread.Sleep(100);
            Gauge.EndCaptureData("TARED", 0.25, null);
            Assert.True(Gauge.DataReady);
            double Untared = Gauge.Buffers["UNTARED"][0];
            Assert.NotEmpty(Gauge.Buffers["TARED"]);
            // With an untared reading of 1.00, every tared point must be 0.75. This holds only
            // while the gauge reading stays constant across both captures.
            Assert.All(Gauge.Buffers["TARED"], p => Assert.Equal(Untared - 0.25, p, 9));
        }
    }
}
