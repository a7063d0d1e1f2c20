/*
 * Manages the machine's serial ports and turns their incoming bytes into whole protocol frames.
 * Static dictionaries keyed by port name hold each SerialPort, its byte buffer, a run flag and a
 * worker thread. The DataReceived handler appends bytes under one shared lock and pulses it. That
 * port's worker, started or revived by the handler, cuts complete frames off the front of the
 * buffer and passes them to CommonMsgManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using DSP.Common;
using System.Threading;
using DSP.Config;
using System.Net;

namespace DSP.Protocol
{
    public class ComHelper
    {
        /// <summary>
        /// Ports opened by CreatePort use 115200 baud, 8 data bits and one stop bit; parity keeps
        /// the SerialPort default.
        /// </summary>
        public const int BaudRate = 115200;
        public const int DataBits = 8;

        /// <summary>
        /// Only CreatePort adds entries and only CloseAllPort removes them.
        /// </summary>
        static Dictionary<string, SerialPort> _dicPorts = new Dictionary<string, SerialPort>();

        /// <summary>
        /// Unparsed received bytes per port. These entries outlive port removal, so a re-created
        /// port reuses its buffer.
        /// </summary>
        static Dictionary<string, List<byte>> _dicListBuffer = new Dictionary<string, List<byte>>();

        //MsgHeader
        static int headerLen = 16;

        /// <summary>
        /// One lock shared by all ports. PulseAll wakes every waiting worker, and each one checks
        /// its own buffer for new data.
        /// </summary>
        static object _lockerMsgList = new object();

        /// <summary>
        /// True while a port's worker should keep looping; false asks it to exit.
        /// </summary>
        static Dictionary<string, bool> _threadEnd = new Dictionary<string, bool>();
        /// <summary>
        /// Null until data first arrives on the port.
        /// </summary>
        static Dictionary<string, Thread> _procThread = new Dictionary<string, Thread>();

        //创建串口
        public static void CreatePort(string portName)
        {
            // Open runs before the port is recorded, so a port that fails to open is left out, the
            // exception is swallowed, and a later call retries it.
            try
            {
                if (!_dicPorts.ContainsKey(portName))
                {
                    SerialPort port = new SerialPort(portName);
                    port.BaudRate = BaudRate;
                    port.DataBits = DataBits;
                    port.StopBits = System.IO.Ports.StopBits.One;
                    port.ReadTimeout = 12000;
                    port.Open();

                    _dicPorts.Add(portName, port);

                    if (!_dicListBuffer.ContainsKey(portName))
                    {
                        _dicListBuffer.Add(portName, new List<byte>());
                    }

                    port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
                    port.ErrorReceived += new SerialErrorReceivedEventHandler(Port_ErrorReceived);
                    port.Disposed += new EventHandler(Port_Disposed);
                    if (!_procThread.ContainsKey(portName))
                    {
                        _threadEnd.Add(portName, false);
                        _procThread.Add(portName, null);
                    }
                }
            }
            catch (Exception e)
            {
                
            }
        }

        static void Port_Disposed(object sender, EventArgs e)
        {

        }

        static void Port_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {

        }

        static void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // SerialPort raises DataReceived on a secondary thread, not the UI thread.
            AsyReceiveData(sender as SerialPort);
        }

        //根据当前可用的串口创建一个串口
        public static void OpenPorts()
        {
            string[] portNames = SerialPort.GetPortNames();
            foreach (var t in portNames)
            {
                CreatePort(t);
            }
        }

        private static void AsyReceiveData(object serialPortobj)
        {
            SerialPort port = (SerialPort)serialPortobj;
            try
            {
                // Ensures the worker runs before queuing bytes, so a worker stopped by ClosePort
                // or DeviceOffline restarts on the next data. The bytes are appended under the
                // shared lock, so they never interleave with parsing.
                if (_dicListBuffer.ContainsKey(port.PortName))
                {
                    StartProcessPortData(port.PortName);

                    lock (_lockerMsgList)
                    {
                        int count = port.BytesToRead;
                        byte[] bs = new byte[count];
                        port.Read(bs, 0, count);

                        string receiveStr = DateTime.Now.ToLongTimeString() + " : ";
                        foreach (var t in bs)
                        {
                            _dicListBuffer[port.PortName].Add(t);
                            receiveStr += " " + t.ToString();
                        }
                    }
                    lock (_lockerMsgList)
                    {
                        Monitor.PulseAll(_lockerMsgList);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the run flag, then starts a thread only if none exists or the old one has stopped
        /// or aborted. A running or waiting thread is left alone.
        /// </summary>
        public static void StartProcessPortData(string portName)
        {
            _threadEnd[portName] = true;
            if (_procThread[portName] == null)
            {
                ParameterizedThreadStart pts = new ParameterizedThreadStart(PortDataProc);
                _procThread[portName] = new Thread(pts);
                _procThread[portName].Start(portName);
            }
            else
            {
                switch (_procThread[portName].ThreadState)
                {
                    case ThreadState.Stopped:
                    case ThreadState.Aborted:
                        ParameterizedThreadStart pts2 = new ParameterizedThreadStart(PortDataProc);
                        _procThread[portName] = new Thread(pts2);
                        _procThread[portName].Start(portName);
                        break;
                    case ThreadState.Suspended:
                        _procThread[portName].Start(portName);
                        break;
                }
            }
        }

        public static void StopProcessPortData(string portName)
        {
            if (_procThread.ContainsKey(portName))
            {
                if (_procThread[portName] != null)
                {
                    // Pulsing under the lock wakes a waiting worker, which parses once more and
                    // then leaves its loop.
                    lock (_lockerMsgList)
                    {
                        _threadEnd[portName] = false;
                        Monitor.PulseAll(_lockerMsgList);
                    }
                }
            }
        }

        public static void DisposeProcessThread(string portName)
        {
            _threadEnd[portName] = false;
            if (_procThread[portName] != null)
            {
                _procThread[portName].Abort();
                _procThread[portName] = null;
            }
        }

        private static void PortDataProc(object obj)
        {
            string portName = obj.ToString();
            // Each pass waits until new bytes arrive or a stop is requested, and then parses
            // whatever is buffered.
            int parsedCount = -1;
            // parsedCount is the buffer size after the last parse, and -1 makes the first pass
            // parse without waiting. A leftover partial frame keeps the count equal, so the worker
            // waits rather than spins.
            while (_threadEnd[portName])
            {
                lock (_lockerMsgList)
                {
                    if (_threadEnd[portName] && _dicListBuffer[portName].Count == parsedCount)
                    {
                        Monitor.Wait(_lockerMsgList);
                    }
                }
                lock (_lockerMsgList)
                {
                    // EqMsgData removes consumed bytes from the live buffer while the lock is
                    // held.
                    byte[] data = _dicListBuffer[portName].ToArray();
                    EqMsgData(data, portName);
                    parsedCount = _dicListBuffer[portName].Count;
                }
            }
        }

        //每次解析一条数据
        private static void EqMsgData(byte[] tmpData, string portName)
        {
            // A frame starts with 165, 90, holds a payload length in bytes 2–3, and spans
            // headerLen plus that length. Example: length 4 needs 20 bytes, which are queued and
            // removed before recursing on the rest. An incomplete frame stays buffered.
            if (tmpData.Length < headerLen)
            {
                return;
            }

            if (tmpData[0] == 165 && tmpData[1] == 90)
            {
                int dataLen = DataConvert.BytesToInt(tmpData, 2, 2);
                if (tmpData.Length >= (dataLen + headerLen))
                {
                    byte[] subData = new byte[dataLen + headerLen];
                    Array.ConstrainedCopy(tmpData, 0, subData, 0, (dataLen + headerLen));

                    //添加到消息列表中
                    IPEndPoint point = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 0);
                    CommonMsgManager.AddDataToList1(point, ref subData, 0, portName);


                    _dicListBuffer[portName].RemoveRange(0, (dataLen + headerLen));
                    tmpData = _dicListBuffer[portName].ToArray();

                    EqMsgData(tmpData, portName);
                }
            }
            else
            {
                // Drops bytes from the front until the buffer starts with 165, 90. A lone last
                // byte is kept if it is 165, because the 90 may still arrive.
                bool temp = true;
                while (temp)
                {
                    if (_dicListBuffer[portName].Count > 1)
                    {
                        if (_dicListBuffer[portName][0] != 165 || _dicListBuffer[portName][1] != 90)
                        {
                            _dicListBuffer[portName].RemoveRange(0, 1);
                        }
                        else
                        {
                            temp = false;
                        }
                    }
                    else if (_dicListBuffer[portName].Count == 1 && _dicListBuffer[portName][0] != 165)
                    {
                        _dicListBuffer[portName].RemoveRange(0, 1);
                        temp = false;
                    }
                    else
                    {
                        temp = false;
                    }
                }
                EqMsgData(_dicListBuffer[portName].ToArray(), portName);
            }
        }

        //打开某个串口
        public static void OpenPort(string portName)
        {
            // Does not restart the worker; the next DataReceived does that.
            if (_dicPorts.ContainsKey(portName))
            {
                if (!_dicPorts[portName].IsOpen)
                {
                    try
                    {
                        _dicPorts[portName].Open();
                    }
                    catch (Exception e)
                    {
                        
                    }
                }
            }
        }

        //关闭某个串口
        public static void ClosePort(string portName)
        {
            // Keeps the port and buffer entries so OpenPort can reopen the port by name.
            if (_dicPorts.ContainsKey(portName))
            {
                if (_dicPorts[portName].IsOpen)
                {
                    try
                    {
                        _dicPorts[portName].Close();
                        StopProcessPortData(portName);
                    }
                    catch (Exception e)
                    {
                        
                    }
                }
            }
        }

        //关闭所有的串口
        public static void CloseAllPort()
        {
            // Closes and disposes the open ports and removes them from the dictionary, so a later
            // search creates them again.
            foreach (string s in _dicPorts.Keys.ToList())
            {
                // The key list is copied so entries can be removed in the loop. Ports that are
                // already closed are neither disposed nor removed.
                if (_dicPorts[s].IsOpen)
                {
                    try
                    {
                        _dicPorts[s].Close();
                        _dicPorts[s].Dispose();
                        StopProcessPortData(s);
                        _dicPorts.Remove(s);
                    }
                    catch (Exception e)
                    {
                        
                    }
                }
            }
        }

        //搜索设备
        public static void SearchDevices(byte[] data)
        {
            // Sends the same bytes to every recorded port, closed ones included, which SendData
            // reopens.
            OpenPorts();

            foreach (var t in _dicPorts.Values)
            {
                SendData(data, t.PortName);
            }
        }

        public static void SendData(byte[] data, string portName)
        {
            // Unknown names are ignored, and Open or Write exceptions are swallowed.
            if(_dicPorts.ContainsKey(portName))
            {
                try
                {
                    if (_dicPorts[portName] != null)
                    {
                        if (!_dicPorts[portName].IsOpen)
                        {
                            _dicPorts[portName].Open();
                        }

                        _dicPorts[portName].Write(data, 0, data.Length);
                    }
                }
                catch (Exception e)
                {
                    
                }
            }
        }

        public static void DeviceOffline(string tag)
        {
            // Clearing the buffer keeps a partial frame from joining later data.
            if (_dicPorts.ContainsKey(tag))
            {
                if (_dicPorts[tag] != null && _dicPorts[tag].IsOpen)
                {
                    _dicPorts[tag].Close();
                    StopProcessPortData(tag);
                    if (_dicListBuffer.ContainsKey(tag))
                    {
                        _dicListBuffer[tag].Clear();
                    }
                }
            }
        }

        public static void CloseAllCom()
        {
            // Leaves every entry in the dictionaries.
            foreach (var t in _dicPorts.Values)
            {
                DisposeProcessThread(t.PortName);
                t.Close();
                t.Dispose();
            }
        }
    }
}
