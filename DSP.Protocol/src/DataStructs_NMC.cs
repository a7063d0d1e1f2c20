/*
 * Defines the packed, sequential layout of a microphone device's full setup: a one-byte preset
 * number followed by the shared input, crossover, EQ, compressor and feedback structs, so the byte
 * order follows field order.
 */
using System;
using System.Runtime.InteropServices;

namespace DSP.Protocol
{
    /// <summary>
    /// 麦克风(NMC/AES67)设备的参数结构。各模块用DataStructs中的结构体，
    /// 与参数模型(InputSource、InXOver、PoE60EQ、InCompress、AFC)填充的结构一致。
    /// </summary>
    public class DataStructs_NMC
    {
        /// <summary>
        /// 麦克风全部参数：预设号、输入、分频、EQ、分频压缩、反馈抑制
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tag_setup
        {
            /// <summary>
            /// With Pack = 1 there is no padding, so the input data starts at the byte right after
            /// PresetId.
            /// </summary>
            public Byte PresetId;                        //预设号
            public DataStructs.tag_input input;          //输入
            public DataStructs.tag_crossover xOver;      //高低通
            public DataStructs.tag_poeeq eq;             //12段EQ
            public DataStructs.tag_compress comp;        //分频压缩
            public DataStructs.tag_feedback feedback;    //反馈抑制
            /// <summary>
            /// The flag value is never read. Calling this constructor builds each nested struct
            /// through its own initializer instead of leaving it at default.
            /// </summary>
            public tag_setup(int flag)
            {
                PresetId = 0;
                input = new DataStructs.tag_input(0);
                xOver = new DataStructs.tag_crossover(0);
                eq = new DataStructs.tag_poeeq(0);
                comp = new DataStructs.tag_compress();
                feedback = new DataStructs.tag_feedback(0);
            }
        }
    }
}
