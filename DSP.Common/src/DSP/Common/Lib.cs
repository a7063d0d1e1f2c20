/*
 * Groups static helpers for IPv4 text, WPF layout and images, and deep copies. The IP helpers
 * parse dotted text, and CompIPSameNat masks each address with its own mask before comparing. The
 * copy helpers round-trip a list through BinaryFormatter, so the copy holds new element objects
 * rather than the source's.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JALRENOR.Common;

namespace DSP.Common
{
    public class Lib
    {
        #region IP
        public static bool IsValidIP(string ip)
        {
            return ip.IsValidIPAddress();
        }

        public static bool IsValidMask(string mask)
        {
            return mask.IsValidSubnetMask();
        }

        /// <summary>
        /// 去掉每段的前导0和空格，例如 "192.168.001.010" 得 "192.168.1.10"
        /// </summary>
        public static string CorrectIP(string ip)
        {
            string[] parts = ip.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                int n;
                // Parts that are not integers, such as "1a", are kept unchanged.
                if (int.TryParse(parts[i].Trim(), out n))
                {
                    parts[i] = n.ToString();
                }
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// 比较两个地址是否在同一网段：0同一网段，1不同网段
        /// </summary>
        public static int CompIPSameNat(string ip1, string mask1, string ip2, string mask2)
        {
            // IPAddress.Parse throws FormatException on text that is not an address.
            byte[] a = IPAddress.Parse(ip1).GetAddressBytes();
            byte[] ma = IPAddress.Parse(mask1).GetAddressBytes();
            byte[] b = IPAddress.Parse(ip2).GetAddressBytes();
            byte[] mb = IPAddress.Parse(mask2).GetAddressBytes();
            for (int i = 0; i < a.Length; i++)
            {
                if ((a[i] & ma[i]) != (b[i] & mb[i]))
                {
                    return 1;
                }
            }
            return 0;
        }
        #endregion

        #region 界面
        /// <summary>
        /// 测量文本显示大小
        /// </summary>
        public static Size Measure(string text, double fontSize, string fontFamily)
        {
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(fontFamily), fontSize, Brushes.Black);
            // Trailing spaces count toward the width, so "a " measures wider than "a".
            return new Size(ft.WidthIncludingTrailingWhitespace, ft.Height);
        }

        /// <summary>
        /// 查找第一个指定类型的可视子元素
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            // Searches depth-first: a child is tested before its descendants, and an earlier
            // sibling's subtree is searched before later siblings.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                T found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static BitmapImage ByteArrayToBitmapImage(byte[] data)
        {
            BitmapImage image = new BitmapImage();
            using (MemoryStream ms = new MemoryStream(data))
            {
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, which lets the MemoryStream be
                // disposed when the using block ends.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
            }
            return image;
        }
        #endregion

        #region 序列化、深拷贝
        public static byte[] SerializeToBinary(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // BinaryFormatter throws SerializationException for any object in the graph whose
                // type is not marked serializable.
                new BinaryFormatter().Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static T DeserializeWithBinary<T>(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                return (T)new BinaryFormatter().Deserialize(ms);
            }
        }

        /// <summary>
        /// 深拷贝（元素须可序列化）
        /// </summary>
        public static ObservableCollection<T> Clone<T>(ObservableCollection<T> list)
        {
            // Elements come back as new instances, so later edits to the copy do not reach the
            // source.
            return DeserializeWithBinary<ObservableCollection<T>>(SerializeToBinary(list));
        }

        public static List<T> CloneList<T>(List<T> list)
        {
            return DeserializeWithBinary<List<T>>(SerializeToBinary(list));
        }
        #endregion
    }
}
