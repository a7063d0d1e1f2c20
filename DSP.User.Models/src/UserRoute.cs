/*
 * Routing control model whose UserRoute wraps a RouteData holding an input list, an output list
 * and a names matrix sized input count by output count. The counts are fixed at construction, so
 * UserRoute has no parameterless constructor and Clone passes them back in. Clone and SetData copy
 * the control styling and hand the routing data to RouteData.Clone and RouteData.SetData. Those
 * copy the lists through Lib.CloneList and the names matrix cell by cell.
 */
using System;
using System.Collections.Generic;

namespace DSP.User.Models
{
    /// <summary>
    /// 路由控件
    /// </summary>
    [Serializable]
    public class UserRoute : UserBase
    {
        public int _inputNum = 0;
        public int _outputNum = 0;

        public RouteData MRouteData;


        public override object Clone()
        {
            UserRoute result = new UserRoute(_inputNum, _outputNum);

            result.MWidth = MWidth;
            result.MHeight = MHeight;
            result.IPAddr = IPAddr;

            result.Title = Title;
            result.FontSize = FontSize;

            result.Foreground = Foreground;
            result.MHeight = MHeight;
            result.MWidth = MWidth;

            result.MFontFamily = MFontFamily;
            result.MFontstyle = MFontstyle;
            result.MFontWeight = MFontWeight;
            result.IsItalic = IsItalic;
            result.IsBold = IsBold;

            result.ForegroundStr = ForegroundStr;
            result.BackgroundStr = BackgroundStr;
            result.MFontFamilyStr = MFontFamilyStr;

            // MRouteData is created in the constructor; both Clone and SetData dereference it.
            result.MRouteData = MRouteData.Clone();
            return result;
        }

        public void SetData(UserRoute btn)  // 将给定的btn中的数据部分复制给本对象
        {
            MWidth = btn.MWidth;
            MHeight = btn.MHeight;
            IPAddr = btn.IPAddr;
            Title = btn.Title;
            FontSize = btn.FontSize;


            Foreground = btn.Foreground;
            MHeight = btn.MHeight;
            MWidth = btn.MWidth;

            MFontFamily = btn.MFontFamily;
            MFontstyle = btn.MFontstyle;
            MFontWeight = btn.MFontWeight;
            IsItalic = btn.IsItalic;
            IsBold = btn.IsBold;

            ForegroundStr = btn.ForegroundStr;
            MFontFamilyStr = btn.MFontFamilyStr;

            MRouteData.SetData(btn.MRouteData);
        }

        public UserRoute(int inputNum, int outputNum)
        {
            _inputNum = inputNum;
            _outputNum = outputNum;
            MRouteData = new RouteData(inputNum, outputNum);
        }
    }

    [Serializable]
    public class RouteData
    {
        public List<int> VInputs;
        public List<int> VOutputs;
        public string[,] MatrixNames;
        public int InputNum;
        public int OutputNum;

        public RouteData(int inputNum, int outputNum)
        {
            this.InputNum = inputNum;
            this.OutputNum = outputNum;
            // For 2 inputs and 3 outputs this gives VInputs [0, 1], VOutputs [0, 1, 2] and a 2×3
            // names matrix with every cell null.
            MatrixNames = new string[inputNum, outputNum];
            VInputs = new List<int>();
            VOutputs = new List<int>();
            for (int i = 0; i < inputNum; i++)
            {
                VInputs.Add(i);
            }
            for (int j = 0; j < this.OutputNum; j++)
            {
                VOutputs.Add(j);
            }
        }

        public RouteData Clone()
        {
            RouteData result = new RouteData(InputNum, OutputNum);
            result.VInputs = DSP.Common.Lib.CloneList<int>(VInputs);
            result.VOutputs = DSP.Common.Lib.CloneList<int>(VOutputs);
            // ConstrainedCopy walks the 2-D array in row-major order over Length cells (6 for a
            // 2×3 matrix) and, if it fails, leaves the destination untouched.
            Array.ConstrainedCopy(MatrixNames, 0, result.MatrixNames, 0, this.MatrixNames.Length);
            return result;
        }

        /// <summary>
        /// InputNum and OutputNum are not changed here; the copy covers this object's
        /// MatrixNames.Length cells, so the source matrix must have at least that many or the copy
        /// throws.
        /// </summary>
        public void SetData(RouteData routeData)  // 将给定的routeData中的数据部分复制给本对象
        {
            VInputs = DSP.Common.Lib.CloneList<int>(routeData.VInputs);
            VOutputs = DSP.Common.Lib.CloneList<int>(routeData.VOutputs);
            Array.ConstrainedCopy(routeData.MatrixNames, 0, MatrixNames, 0, this.MatrixNames.Length);
        }
    }
}
