/*
 * Keeps process-wide tables of discovered AES67 devices, with NMCDevice entries keyed by IP
 * address and DeviceInfo entries keyed by IP string, each table under its own lock. Setters store
 * a clone and replace any entry with the same address, so each address has at most one entry,
 * while getters return the stored instance itself. DeleteDieDevices drops DeviceInfo entries not
 * refreshed for over ten seconds and sends a Delete notification for each NMCDevice at the same
 * address.
 */
using DSP.Models;
using DSP.View.AES67.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DSP.View.AES67
{
    public class AesDataCenter
    {
        /// <summary>
        /// Guards nmcList, while lockerInfo guards deviceInfoList; no method holds both at once.
        /// </summary>
        static Object lockerMgr = new object();
        static List<NMCDevice> nmcList = new List<NMCDevice>();

        static Object lockerInfo = new object();
        static List<DeviceInfo> deviceInfoList = new List<DeviceInfo>();

        //设备的操作在两个线程中有可能出现并发错误
        static ReaderWriterLockSlim _rwLockSlim = new ReaderWriterLockSlim();

        public static void SetNmcDevice(NMCDevice nmc)
        {
            lock (lockerMgr)
            {
                // Storing a clone means later changes to the caller's object do not alter the
                // table.
                NMCDevice nCopy = nmc.Clone();
                NMCDevice temp = nmcList.Find(x => x.IPAddr.Equals(nCopy.IPAddr));
                if (temp != null)
                {
                    nmcList.Remove(temp);
                }
                nmcList.Add(nCopy);
            }
        }

        public static NMCDevice GetNmcDevice(System.Net.IPAddress ipaddress)
        {
            lock (lockerMgr)
            {
                System.Net.IPAddress temp = new System.Net.IPAddress(ipaddress.GetAddressBytes());
                NMCDevice nmcDevice = nmcList.Find(x => x.IPAddr.Equals(temp));
                return nmcDevice;
            }
        }

        public static void DeleteNmcDevice(System.Net.IPAddress ipaddress)
        {
            lock (lockerMgr)
            {
                System.Net.IPAddress temp = new System.Net.IPAddress(ipaddress.GetAddressBytes());
                nmcList.RemoveAll(x => x.IPAddr.Equals(temp));
            }
        }

        public static void SetAESDeviceInfo(DeviceInfo devinfo)
        {
            lock (lockerInfo)
            {
                DeviceInfo nCopy = devinfo.Clone();
                DeviceInfo temp = deviceInfoList.Find(x => x.ip.Equals(nCopy.ip));
                if (temp != null)
                {
                    //删除旧的再添加新的
                    deviceInfoList.Remove(temp);
                }
                // DeleteDieDevices ages entries by this timestamp: stored at time t, an entry is
                // removed by a call after t+10 s, but at exactly t+10 s it stays because the test
                // is strictly greater.
                nCopy.LastTime = DateTime.Now;
                deviceInfoList.Add(nCopy);
            }
        }

        public static DeviceInfo GetAESDeviceInfo(string ipaddress)
        {
            lock (lockerInfo)
            {
                DeviceInfo nmcDevice = deviceInfoList.Find(x => x.ip.Equals(ipaddress));
                return nmcDevice;
            }
        }

        public static void DeleteDieDevices()
        {
            List<DeviceInfo> dataToDie;
            List<NMCDevice> dieNmcList = new List<NMCDevice>();

            // In the shown code only this method takes the write lock, so overlapping cleanup
            // calls run one at a time.
            _rwLockSlim.EnterWriteLock();
            try
            {
                lock (lockerInfo)
                {
                    //delete outdate device
                    dataToDie = deviceInfoList.Where(d => DateTime.Now.Subtract(d.LastTime).TotalSeconds > 10).ToList();  //设置超过10秒的值为设备数据不刷新

                    foreach (DeviceInfo device in dataToDie)
                    {
                        deviceInfoList.Remove(device);
                    }
                }

                //prepare to notify device to gui
                foreach (DeviceInfo device in dataToDie)
                {
                    lock (lockerMgr)
                    {
                        // device.ip is parsed to match IPAddr; a malformed string throws out of
                        // the method after the write lock is released, and the expired entries
                        // already removed stay removed.
                        var item = nmcList.Where(n => n.IPAddr.Equals(System.Net.IPAddress.Parse(device.ip))).ToList();
                        dieNmcList.AddRange(item);
                    }
                }
            }
            finally
            {
                _rwLockSlim.ExitWriteLock();
            }

            //notify the change of the deleted device
            foreach (NMCDevice nmcDevice in dieNmcList)
            {
                // The notification runs after every lock is released, so the call holds none of
                // the tables' locks.
                DSP.Protocol.MsgManager.NotifyAes67DeviceSearch(nmcDevice.IPAddr, nmcDevice.Version, nmcDevice.Version1, false, DSP.Protocol.CommonOperate.Delete);
            }
        }
    }
}
