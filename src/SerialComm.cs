/*
 * Wraps one SerialPort for text and binary exchanges with a device. Connect must succeed before
 * the send and query methods do useful work, and it also stores the timeout that Receive uses as
 * its own polling deadline. String sends and queries log their traffic. The byte-level Send and
 * Receive move raw buffers, and Receive polls until the requested count arrives or the deadline
 * passes.
 */
using BkLogger;
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;

namespace BumPlate
{
    class SerialComm
    {
        SerialPort serialPort = new SerialPort();

        /// <summary>
        /// Milliseconds; Receive uses it as an overall deadline, separate from the port's own read
        /// and write timeouts.
        /// </summary>
        int Timeout = 1000;
        public bool Connect(string commPort, int baudrate, int timeout = 1000)
        {

            // An open port is closed and given 100 ms before its name and speed are changed and it
            // is reopened.
            if (serialPort.IsOpen)
            {
                serialPort.Close();
                System.Threading.Thread.Sleep(100);
            }
            this.Timeout = timeout;

            serialPort.PortName = commPort;
            serialPort.BaudRate = baudrate;
            serialPort.DataBits = 8;
            serialPort.Parity = Parity.None;
            serialPort.Handshake = Handshake.None;

            serialPort.ReadTimeout = timeout;
            serialPort.WriteTimeout = timeout;

            try
            {
                serialPort.Open();

            }
            catch (Exception ex)
            {
                Logger.Instance.Error("COMM OPEN ERROR : " + ex.Message);
                return false;
            }
            return serialPort.IsOpen;
        }
        public bool IsOpen()
        {
            return serialPort.IsOpen;
        }
        public void Close()
        {
            serialPort.Close();
        }
        /// <summary>
        /// Returns false when the port is closed or the write throws; nothing is read back.
        /// </summary>
        public bool Send(string cmd)
        {
            if (serialPort.IsOpen)
            {
                try
                {
                    serialPort.Write(cmd);
                    Logger.Instance.Debug("[SEND] " + cmd);

                }

                catch (Exception e)
                {
                    Logger.Instance.Debug("[SERIAL SEND ERROR] " + e.Message);
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        public bool SerialQuery(string cmd, ref string recv)
        {
            int count = 0;

            serialPort.Write(cmd);
            Logger.Instance.Debug(cmd);

            while (true)
            {
                // count rises once per empty line read, so with a read timeout of 1000 the loop
                // gives up after 1001 empty lines. ReadLine itself waits up to that timeout for
                // each line.
                if (count > serialPort.ReadTimeout) break;
                System.Threading.Thread.Sleep(10);

                try
                {
                    recv = serialPort.ReadLine();
                    if (recv != "") return true;
                }
                catch (TimeoutException)
                {
                    // A timeout or any other read error is reported through recv and a false
                    // result rather than an exception.
                    recv = "timeout!";
                    return false;
                }
                catch (Exception e)
                {
                    recv = e.Message;
                    return false;
                }
                count++;
            }
            Logger.Instance.Debug(" >> " + recv);

            return false;
        }

        public void Send(byte[] buffer, int toSendLength)
        {
            serialPort.Write(buffer, 0, toSendLength);
        }

        /// <summary>
        /// Fills buffer with numBytes bytes and returns that count. It returns -1 if Timeout
        /// milliseconds have passed since the call began while no bytes are waiting, or the count
        /// read so far after any other error.
        /// </summary>
        public int Receive(byte[] buffer, int numBytes)
        {
            int len = 0;
            int remain = numBytes;
            int toRead = 0;

            int offsetNum = 0;  //오프셋 위치
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

            while (len < numBytes)
            {
                try
                {
                    toRead = serialPort.BytesToRead;
                    if (toRead > 0)
                    {
                        // Reads are clamped to what is still needed: asking for 10 bytes with 6
                        // waiting, then 7 waiting, reads 6 and then 4.
                        if (toRead > remain)
                            toRead = remain;

                        serialPort.Read(buffer, offsetNum, toRead);
                        offsetNum += toRead;
                    }
                    else if (watch.ElapsedMilliseconds > Timeout)
                        throw new TimeoutException();
                }
                catch (TimeoutException)
                {
                    Logger.Instance.Info("timeout!");
                    return -1;
                }
                catch (Exception e)
                {
                    Logger.Instance.Info(e.Message);
                    break;
                }

                if (toRead > 0)
                {
                    len += toRead;   //합산
                    remain -= toRead;// 남은 데이터 수        
                }
                System.Threading.Thread.Sleep(1);
            }
            if (len > 0)
            {
                StringBuilder recv = new StringBuilder();
                // The whole buffer is logged in hex, not just the bytes read in this call.
                for (int i = 0; i < buffer.Length; i++)
                {
                    recv.Append(string.Format("0X{0:X2} ", buffer[i]));
                }
                Logger.Instance.Debug(recv.ToString());
            }


            return len;
        }
    }
}
