/*
 * Provides null-checked event raising, a shared table of MsgManager instances keyed by device IP,
 * and a lazily built map from device type to the class that declares that device's data
 * structures.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Windows;
using System.Management;
using System.Net.NetworkInformation;
using DSP.Common;
using DSP.Config;
using System.Windows.Threading;
using DSP.Protocol;
namespace DSP.Protocol
{
    public class EventHelper
    {
        /// <summary>
        /// The event arrives as a delegate value, so the null check and the call use the same
        /// snapshot even if subscribers change in between; with no subscriber nothing is invoked.
        /// </summary>
        public static void RaiseNetEvent(EventHandler<NetEventArgs> handler,object sender,NetEventArgs e)
        {
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        public static void RaiseNetEvent(EventHandler handler, object sender, EventArgs e)
        {
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        /// <summary>
        /// The generic overload serves other argument types, such as the MessageEventArgs used for
        /// MsgNotifyed.
        /// </summary>
        public static void RaiseNetEvent<T>(EventHandler<T> handler, object sender, T e) where T : System.EventArgs
        {
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
    public class HelperCollection
    {
        public static Dictionary<IPAddress, MsgManager> DicMsgManager = new Dictionary<IPAddress, MsgManager>();

        public static Dictionary<EnumDeviceType, Type> dicDataStructType = null;
        public static Dictionary<EnumDeviceType, Type> DicDataStructType
        {
            get
            {
                // The map is rebuilt whenever it is null or empty, so clearing it refills it on
                // the next read. A non-empty map assigned to the public field is returned
                // unchanged. Encoder, matrix and panel devices all share DataStructs.
                if (dicDataStructType == null || dicDataStructType.Count == 0)
                {
                    dicDataStructType = new Dictionary<EnumDeviceType, Type>();
                    dicDataStructType.Add(EnumDeviceType.DEV_ENCODER, typeof(DataStructs));
                    dicDataStructType.Add(EnumDeviceType.DEV_MATRIX, typeof(DataStructs));
                    dicDataStructType.Add(EnumDeviceType.DEV_PANNEL, typeof(DataStructs));
                    dicDataStructType.Add(EnumDeviceType.DEV_DECODER_DSP, typeof(DataStructs_44DA));
                    dicDataStructType.Add(EnumDeviceType.DEV_DECODER_DSP_LoRa4AEC, typeof(DataStructs_4aec));
                }
                return dicDataStructType;
            }
        }
    }
} 
