using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using BumPlate;
using Xunit;

namespace BumPlateKr.Tests
{
    // The PLC is a device: a socat pseudo-terminal pair stands in for the serial line.
    // SerialComm opens one end as MainWindow.PlcStart does; the test plays the PLC on the other.
    public class SerialCommTests
    {
        /// <summary>
        /// Receive runs on a task so a hang fails after five seconds instead of blocking the run.
        /// Here -1 is the result expected for a frame cut short.
        /// </summary>
        static byte[] ReceiveFrame(SerialComm comm, int expected = 4)
        {
            byte[] buffer = new byte[4];
            Task<int> receive = Task.Run(() => comm.Receive(buffer, 4));
            Assert.True(receive.Wait(5000), "Receive did not return");
            Assert.Equal(expected, receive.Result);
            return buffer;
        }

        [Fact]
        public void SendsCommandsAndReceivesWholeStatusFrames()
        {
            string dir = Path.Combine(Path.GetTempPath(), "bumplate-pty-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string programEnd = Path.Combine(dir, "A"), plcEnd = Path.Combine(dir, "B");
            Process socat = Process.Start("socat", $"pty,raw,echo=0,link={programEnd} pty,raw,echo=0,link={plcEnd}");
            SerialComm comm = new SerialComm();
            try
            {
                // Waits up to 100 × 50 ms = 5 s for socat to create both links; Connect before
                // then would find no port.
                for (int i = 0; i < 100 && !(File.Exists(programEnd) && File.Exists(plcEnd)); i++)
                    Thread.Sleep(50);

                Assert.True(comm.Connect(programEnd, 9600, 1000));
                Assert.True(comm.IsOpen());
                using (SerialPort plc = new SerialPort(plcEnd, 9600) { ReadTimeout = 2000 })
                {
                    plc.Open();

                    // PlcStart: 0x00 then 0x01 to start the press
                    comm.Send(new byte[] { 0x00, 0x01 }, 2);
                    byte[] got = new byte[2];
                    // Read may return fewer bytes than asked, so loop until both arrive or the
                    // 2000 ms ReadTimeout throws.
                    for (int n = 0; n < 2;)
                        n += plc.Read(got, n, 2 - n);
                    Assert.Equal(new byte[] { 0x00, 0x01 }, got);

                    // a status frame in one write
                    plc.Write(new byte[] { 0x01, 0x00, 0x00, 0x00 }, 0, 4);
                    Assert.Equal(new byte[] { 0x01, 0x00, 0x00, 0x00 }, ReceiveFrame(comm));

                    // the same frame in two pieces
                    plc.Write(new byte[] { 0x00, 0x02 }, 0, 2);
                    // The pause lets the halves arrive separately, so Receive must gather one
                    // frame across reads.
                    Thread.Sleep(200);
                    plc.Write(new byte[] { 0x00, 0x00 }, 0, 2);
                    Assert.Equal(new byte[] { 0x00, 0x02, 0x00, 0x00 }, ReceiveFrame(comm));

                    // two frames at once: each Receive takes only its own four bytes
                    plc.Write(new byte[] { 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }, 0, 8);
                    // All eight bytes arrive before the first Receive, which proves it leaves the
                    // second frame unread.
                    Thread.Sleep(200);
                    Assert.Equal(new byte[] { 0x04, 0x00, 0x00, 0x00 }, ReceiveFrame(comm));
                    Assert.Equal(new byte[] { 0x00, 0x00, 0x00, 0x00 }, ReceiveFrame(comm));

                    // a frame cut short: Receive gives up after the time-out given to Connect
                    plc.Write(new byte[] { 0x02, 0x00 }, 0, 2);
                    // Receive gives up after the 1000 ms given to Connect, well inside the
                    // five-second wait.
                    ReceiveFrame(comm, -1);
                }
            }
            finally
            {
                // The port closes before socat is killed, and the link folder is deleted last.
                comm.Close();
                socat.Kill();
                socat.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ConnectToMissingPortFails()
        {
            SerialComm comm = new SerialComm();
            string missing = Path.Combine(Path.GetTempPath(), "bumplate-no-such-port-" + Guid.NewGuid().ToString("N"));

            // A missing port must give false, not an exception.
            Assert.False(comm.Connect(missing, 9600, 1000));
            Assert.False(comm.IsOpen());
        }
    }
}
