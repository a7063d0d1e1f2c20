/*
 * Maps the serial port setting enums to the text shown for them: baud rate, data bits, stop bits
 * and parity bits. Each dictionary is filled once by its static constructor with fixed strings
 * rather than resources. None of these classes has an init method, so their lists cannot be
 * rebuilt.
 */
using System.Collections.Generic;
using SimpleMvvmToolkit;
using System.Linq.Expressions;
using DSP.Protocol;
using System.Windows;
using DSP.Models;

namespace DSP.ViewModels
{
    public class EnumBaudRateClass
    {
        public static Dictionary<DSP.Models.Enum_BaudRate, string> StringBaudRateDic { get; private set; }
        static EnumBaudRateClass()
        {
            // Eleven rates are listed. Reading the indexer with an Enum_BaudRate value not listed
            // here throws KeyNotFoundException.
            StringBaudRateDic = new Dictionary<Enum_BaudRate, string> { 
                { Enum_BaudRate.BAUDRATE_2400, "2400"}, 
                { Enum_BaudRate.BAUDRATE_4800, "4800"}, 
                { Enum_BaudRate.BAUDRATE_9600, "9600"}, 
                { Enum_BaudRate.BAUDRATE_11400, "11400"}, 
                { Enum_BaudRate.BAUDRATE_19200, "19200"}, 
                { Enum_BaudRate.BAUDRATE_38400, "38400"}, 
                { Enum_BaudRate.BAUDRATE_56000, "56000"}, 
                { Enum_BaudRate.BAUDRATE_57600, "57600"}, 
                { Enum_BaudRate.BAUDRATE_115200, "115200"}, 
                { Enum_BaudRate.BAUDRATE_128000, "128000"}, 
                { Enum_BaudRate.BAUDRATE_256000, "256000"}
            }; 
        }
    }
    public class EnumDataBitClass
    {
        public static Dictionary<Enum_DataBit, string> StringDataBitDic { get; private set; }
        static EnumDataBitClass()
        {
            // Only 8 and 9 data bits are offered.
            StringDataBitDic = new Dictionary<Enum_DataBit, string> { 
                { Enum_DataBit.DATABIT_8, "8"}, 
                { Enum_DataBit.DATABIT_9, "9"}
            }; 
        }
    }
    public class EnumStopBitClass
    {
        public static Dictionary<Enum_StopBit, string> StringStopBitDic { get; private set; }
        static EnumStopBitClass()
        {
            // Four stop bit settings, including the half and one-and-a-half values, which are
            // shown as 0.5 and 1.5.
            StringStopBitDic = new Dictionary<Enum_StopBit, string> { 
                { Enum_StopBit.STOPBIT_ZORO_HALF, "0.5"}, 
                { Enum_StopBit.STOPBIT_ONE, "1"}, 
                { Enum_StopBit.STOPBIT_ONE_HALF, "1.5"}, 
                { Enum_StopBit.STOPBIT_TWO, "2"}
            }; 
        }
    }
    public class EnumCheckBitClass
    {
        public static Dictionary<Enum_CheckBit, string> StringCheckBitDic { get; private set; }
        static EnumCheckBitClass()
        {
            // Parity choices are shown as fixed English text: None, Even and Odd.
            StringCheckBitDic = new Dictionary<Enum_CheckBit, string> { 
                { Enum_CheckBit.CHECKBIT_NONE, "None"}, 
                { Enum_CheckBit.CHECKBIT_EVEN, "Even"}, 
                { Enum_CheckBit.CHECKBIT_ODD, "Odd"}
            }; 
        }
    }
}
