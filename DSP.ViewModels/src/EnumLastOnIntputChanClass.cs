/*
 * Supplies the int-keyed list for choosing one input channel or the last-on option, with localized
 * channel labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleMvvmToolkit;
using DSP.Models;
using DSP.Protocol;
using System.Linq.Expressions;
using System.Windows;


namespace DSP.ViewModels
{
    public class EnumLastOnIntputChanClass
    {
        static EnumLastOnIntputChanClass()
        {
            InitData();
        }
        private static Dictionary<int, string> stringLastOnInputChanDic;

        public static Dictionary<int, string> StringLastOnInputChanDic
        {
            get
            {
                // Every read rebuilds the dictionary from the current resources, so each access
                // returns a new instance.
                InitData();
                return stringLastOnInputChanDic;
            }
            private set
            {
                stringLastOnInputChanDic = value;
            }
        }

        public static void InitData()
        {
            stringLastOnInputChanDic = new Dictionary<int, string>();
            for (int i = 0; i < 32; i++)
            {
                stringLastOnInputChanDic.Add(i, Application.Current.TryFindResource("channel").ToString() + (i + 1).ToString());
            }
            // The key comes from Count after the loop, so last on sits at 32, right after channels
            // 0 to 31 labelled 1 to 32. For example, key 5 shows the channel text followed by 6.
            stringLastOnInputChanDic.Add(stringLastOnInputChanDic.Count, "last on");
        }

    }
}
