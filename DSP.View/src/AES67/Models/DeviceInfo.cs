/*
 * Holds one device's reported settings as string properties, with no parsing or validation, plus a
 * local timestamp. The constructor stamps the creation time. Clone builds a new instance that
 * copies every string property, but the copy's LastTime comes from its own construction, not from
 * the source.
 */
#region using

using System;

#endregion

namespace DSP.View.AES67.Models
{
    public class DeviceInfo
    {
        public string ops { get; set; }

        public string protVer { get; set; }

        public string devId { get; set; }

        public string name { get; set; }

        public string ip { get; set; }

        public string port { get; set; }

        public string chNumRx { get; set; }

        public string chNumTx { get; set; }

        public string ucastNumRx { get; set; }

        public string ucastNumTx { get; set; }

        public string mcastNumRx { get; set; }

        public string mcastNumTx { get; set; }

        public string sampleRate { get; set; }

        public string sampleByteNum { get; set; }

        public string pFrameNum { get; set; }

        public string delayUs { get; set; }

        public string dscp { get; set; }

        public string myClkId { get; set; }

        public string gmClkId { get; set; }

        public string model { get; set; }

        public string phyChNumRx { get; set; }

        public string phyChNumTx { get; set; }

        public string canWork { get; set; }

        public string lic { get; set; }

        /// <summary>
        /// Set to local time when the object is built; nothing in this class changes it afterward.
        /// </summary>
        public DateTime LastTime { get; set; }

        /// <summary>
        /// Strings are immutable, so copying references gives an independent copy: later edits to
        /// either object do not affect the other.
        /// </summary>
        public DeviceInfo Clone()
        {
            return new DeviceInfo
            {
                ops = ops,
                protVer = protVer,
                devId = devId,
                name = name,
                ip = ip,
                port = port,
                chNumRx = chNumRx,
                chNumTx = chNumTx,
                ucastNumRx = ucastNumRx,
                ucastNumTx = ucastNumTx,
                mcastNumRx = mcastNumRx,
                mcastNumTx = mcastNumTx,
                sampleRate = sampleRate,
                sampleByteNum = sampleByteNum,
                pFrameNum = pFrameNum,
                delayUs = delayUs,
                dscp = dscp,
                myClkId = myClkId,
                gmClkId = gmClkId,
                model = model,
                phyChNumRx = phyChNumRx,
                phyChNumTx = phyChNumTx,
                canWork = canWork,
                lic = lic
            };
        }

        /// <summary>
        /// DateTime.Now is local time, not UTC.
        /// </summary>
        public DeviceInfo()
        {
            LastTime = DateTime.Now;
        }
    }
}
