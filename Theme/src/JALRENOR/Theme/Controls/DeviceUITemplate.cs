/*
 * Declares a ContentControl whose device screen shape settings (corner radius, width, height,
 * notch style and orientation) are dependency properties, so a style or template can bind to them
 * and redraw when they change, plus the two enums those settings use. Zoom is an ordinary public
 * field, so changing it raises no change notification for bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace JALRENOR.Theme.Controls
{
    /// <summary>
    /// 设备屏幕模板控件
    /// 用于根据设备信息，渲染设备形状，包括屏幕区，手机区.
    /// </summary>
    public class DeviceUITemplate : ContentControl
    {
        /// <summary>
        /// 设备屏幕圆角属性
        /// </summary>
        public static readonly DependencyProperty MCornerRadiusProperty = DependencyProperty.Register("MCornerRadius", typeof(CornerRadius), typeof(DeviceUITemplate));
        /// <summary>
        /// Registered without metadata, so an unset value reads as the default CornerRadius, with
        /// all four corners at 0.
        /// </summary>
        public CornerRadius MCornerRadius
        {
            get { return (CornerRadius)GetValue(MCornerRadiusProperty); }
            set { SetValue(MCornerRadiusProperty, value); }
        }

        /// <summary>
        /// 屏幕宽度
        /// </summary>
        public static readonly DependencyProperty ScreenWidthProperty = DependencyProperty.Register("ScreenWidth", typeof(float), typeof(DeviceUITemplate));
        /// <summary>
        /// Registered as float, so a value set through SetValue must already be a float; an unset
        /// value reads as 0.
        /// </summary>
        public float ScreenWidth
        {
            get { return (float)GetValue(ScreenWidthProperty); }
            set { SetValue(ScreenWidthProperty, value); }
        }

        /// <summary>
        /// 屏幕高度
        /// </summary>
        public static readonly DependencyProperty ScreenHeightProperty = DependencyProperty.Register("ScreenHeight", typeof(float), typeof(DeviceUITemplate));
        /// <summary>
        /// Same shape as the width: a float that reads as 0 until it is set.
        /// </summary>
        public float ScreenHeight
        {
            get { return (float)GetValue(ScreenHeightProperty); }
            set { SetValue(ScreenHeightProperty, value); }
        }

        /// <summary>
        /// 设备屏型
        /// </summary>
        public static readonly DependencyProperty ScreenModelProperty = DependencyProperty.Register("ScreenModel", typeof(Enum_ScreenModel), typeof(DeviceUITemplate));
        /// <summary>
        /// Reads as None when unset, because None is the first enum member, with value 0.
        /// </summary>
        public Enum_ScreenModel ScreenModel
        {
            get { return (Enum_ScreenModel)GetValue(ScreenModelProperty); }
            set { SetValue(ScreenModelProperty, value); }
        }

        /// <summary>
        /// 显示缩放
        /// </summary>
        public int ZoomData = 100;

        /// <summary>
        /// Reads as Vertical when unset, because Vertical is the enum's value 0.
        /// </summary>
        public static readonly DependencyProperty ScreenDirProperty = DependencyProperty.Register("ScreenDir", typeof(Enum_ScreenDir), typeof(DeviceUITemplate));
        /// <summary>
        /// 设备屏幕显示方式
        /// </summary>
        public Enum_ScreenDir ScreenDir
        {
            get { return (Enum_ScreenDir)GetValue(ScreenDirProperty); }
            set { SetValue(ScreenDirProperty, value); }
        }
    }

    /// <summary>
    /// 设备屏型
    /// </summary>
    public enum Enum_ScreenModel
    {
        // 无型
        None,
        // 水滴型
        WaterDrop,
        // 刘海型
        Bangs
    }

    /// <summary>
    ///设备屏幕显示方式
    /// </summary>
    public enum Enum_ScreenDir
    {
        // 垂直
        Vertical,
        // 水平
        Horizontal
    }
}
