/*
 * Builds a grid of toggle buttons that assigns a device's input or output channels to groups,
 * shown as walls, and edits the group masks for the chosen device type. The constructor sizes the
 * grid from the channel count in DSPParamConfigCollection. GetGroupInfo then copies the device's
 * stored tag_group into the field for its type and calls CreateUI, which lays out labels and
 * buttons and sets each button from a mask bit. Each button's Tag holds its column (channel) and
 * row (wall), and SetGroup, SetCheckedRow and HighLightToogleButton all read it back. Checking a
 * button sets its bit and unchecks the same channel in every other row, so by clicking a channel
 * ends up in at most one wall. Unchecking clears the bit in this control's tag_group fields.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DSP.Config;
using DSP.Common;
using DSP.Models;
using SimpleMvvmToolkit;
using DSP.ViewModels;
using static DSP.Protocol.DataStructs;
using static DSP.Protocol.DataStructs_4aec;
using static DSP.Protocol.DataStructs_64D;
using static DSP.Protocol.DataStructs_44DA;
using DSP.Theme.Controls;
using System.Net;
using StructV1 = DSP.Protocol.DataStructs;
using Struct4aec = DSP.Protocol.DataStructs_4aec;
using StructV2 = DSP.Protocol.DataStructs_64D;
using StructV3 = DSP.Protocol.DataStructs_44DA;

namespace DSP.View.UserControls
{
    /// <summary>
    /// Interaction logic for us_group.xaml
    /// </summary>
    public partial class us_group : UserControl
    {
        /// <summary>
        /// 构造参数inputType：输入页或输出页
        /// </summary>
        public const int TabIndex_Input = (int)GroupType.input;
        /// <summary>
        /// Callers pass one of these as the constructor's inputType; they are the GroupType values,
        /// so input is 0 and output is 1.
        /// </summary>
        public const int TabIndex_Output = (int)GroupType.output;

        /// <summary>
        /// 横向墙数量 纵向墙数量
        /// </summary>
        int INPUTCOLS = 0;
        /// <summary>
        /// Columns are channels and rows are half the channel count, so 16 channels give 16 columns
        /// and 8 walls.
        /// </summary>
        int INPUTROWS = 0;
        /// <summary>
        /// Indexed [column, row], matching the int[] { column, row } stored in each button's Tag;
        /// filled by CreateUI.
        /// </summary>
        private CornerToogleButton[,] InputToggleButtons;
        /// <summary>
        /// Working copy for 44Pro, 86 and 86Pro devices; each group holds a mask array that stores
        /// 32 channels per element.
        /// </summary>
        public StructV1.tag_group _group_normal = new StructV1.tag_group();         //普通设备
        /// <summary>
        /// 4AEC
        /// </summary>
        public Struct4aec.tag_group _group_normal_4aec = new Struct4aec.tag_group();
        /// <summary>
        /// Working copy for 64Pro devices; like the ordinary layout each group holds a mask array,
        /// but CreateUI checks the masks for null before reading them.
        /// </summary>
        public StructV2.tag_group _group_64d = new StructV2.tag_group();
        /// <summary>
        /// Working copy for 44Da_Amix devices; like the 4AEC layout, each group entry is a single
        /// uint addressed by channel bit.
        /// </summary>
        public StructV3.tag_group _group_44da = new StructV3.tag_group();
        Timer TimerGetRecordText = new Timer();
        /// <summary>
        /// The GroupType value as an int; it decides between input_group and output_group in every
        /// read and write.
        /// </summary>
        int m_inputType = 0;
        IPAddress m_hostIp;
        EnumDeviceType m_deviceType;

        /// <summary>
        /// The device type and address are stored first because every later lookup uses them.
        /// InitializeComponent must run before GetGroupInfo, since GetGroupInfo calls CreateUI,
        /// which clears and fills gridMain and gridTop from the XAML.
        /// </summary>
        public us_group(int inputType, IPAddress devIp,EnumDeviceType deviceType)
        {
            m_hostIp = devIp;
            m_deviceType = deviceType;
            InitializeComponent();
            m_inputType = inputType;
            if (inputType == (int)GroupType.input)
            {
                // An input page sizes the grid from the input count and an output page from the
                // output count; the row count uses integer division, so 7 channels give 3 rows.
                INPUTCOLS = DSPParamConfigCollection.DicDSPParamConfig[m_hostIp].TOTALINPUTNUM;
                INPUTROWS = DSPParamConfigCollection.DicDSPParamConfig[m_hostIp].TOTALINPUTNUM / 2;
            }
            else
            {
                INPUTCOLS = DSPParamConfigCollection.DicDSPParamConfig[m_hostIp].TOTALOUTPUTNUM;
                INPUTROWS = DSPParamConfigCollection.DicDSPParamConfig[m_hostIp].TOTALOUTPUTNUM / 2;
            }
            GetGroupInfo();
            CreateToggleButtons();
            
        }

        private void CreateToggleButtons()
        {

        }

        /// <summary>
        /// Only the five listed device types fill a working copy; for any other type the fields
        /// keep their initial values and CreateUI still builds the grid but sets no button.
        /// </summary>
        private void GetGroupInfo()
        {
            switch (m_deviceType)
            {
                case EnumDeviceType.dev_44Pro:
                case EnumDeviceType.dev_86:
                case EnumDeviceType.dev_86Pro:
                    // A null input_group means the stored group was never set, so a fresh
                    // tag_group is written back into the parameter manager before it is
                    // serialised.
                    if (ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_Normal.group.input_group == null)
                    {
                        ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_Normal.group = new StructV1.tag_group();
                    }
                    // The field is rebuilt from the serialised bytes rather than being assigned
                    // the stored struct directly.
                    byte[] normalBuffer = DataPack.ToBytes(ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_Normal.group);
                    _group_normal = DataPack.ToStruct<StructV1.tag_group>(normalBuffer);
                    break;
                case EnumDeviceType.dev_44Pro_4aec:
                    if (ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_4Aec.group.input_group == null)
                    {
                        ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_4Aec.group = new Struct4aec.tag_group();
                    }
                    byte[] NormalBuffer_4Aec = DataPack.ToBytes(ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_4Aec.group);
                    _group_normal_4aec = DataPack.ToStruct<Struct4aec.tag_group>(NormalBuffer_4Aec);
                    break;
                case EnumDeviceType.dev_44Da_Amix:
                    if (ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_44DA.group.input_group == null)
                    {
                        // The 44DA and 64D layouts are created through a constructor taking 0,
                        // unlike the parameterless ones above.
                        ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_44DA.group = new StructV3.tag_group(0);
                    }
                    byte[] _44DABuffer = DataPack.ToBytes(ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_44DA.group);
                    _group_44da = DataPack.ToStruct<StructV3.tag_group>(_44DABuffer);
                    break;
                case EnumDeviceType.dev_64Pro:
                    if (ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_64D.group.input_group == null)
                    {
                        ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_64D.group = new StructV2.tag_group(0);
                    }
                    byte[] _64DBuffer = DataPack.ToBytes(ParamManagerCollection.DicParamManager[m_hostIp].TagSetup_64D.group);
                    _group_64d = DataPack.ToStruct<StructV2.tag_group>(_64DBuffer);
                    break;
            }
            // CreateUI runs only after the working copy is filled, because the button states are
            // read from it.
            CreateUI();
        }

        private void CreateUI()
        {
            // Existing children and definitions are cleared, so calling this again rebuilds the
            // grids instead of stacking a second layout.
            InputToggleButtons = new CornerToogleButton[INPUTCOLS, INPUTROWS];
            gridMain.Children.Clear();
            gridTop.Children.Clear();
            gridMain.ColumnDefinitions.Clear();
            gridMain.RowDefinitions.Clear();
            gridTop.ColumnDefinitions.Clear();
            gridTop.RowDefinitions.Clear();
            //列头行
            for (int i = 0; i < INPUTCOLS + 1; i++)
            {
                // Both grids get one extra column, so column 0 holds the wall labels and channel i
                // sits in column i + 1; this keeps the headers in gridTop aligned with the
                // buttons.
                var col = new ColumnDefinition();
                col.MinWidth = 50;
                gridMain.ColumnDefinitions.Add(col);

                var topcol = new ColumnDefinition();
                topcol.MinWidth = 50;
                gridTop.ColumnDefinitions.Add(topcol);
            }
            for (int i = 0; i < INPUTROWS; i++)
            {
                var row = new RowDefinition();
                row.MinHeight = 30;
                gridMain.RowDefinitions.Add(row);
            }
            //增加Label
            for (int i = 0; i < INPUTCOLS; i++)
            {
                Label lbl = new Label();
                lbl.Content = (i + 1).ToString();
                lbl.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                lbl.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                lbl.Style = (Style)TryFindResource("style_label_4");
                gridTop.Children.Add(lbl);
                Grid.SetRow(lbl, 0);
                Grid.SetColumn(lbl, i + 1);
            }
            for (int i = 0; i < INPUTROWS; i++)
            {
                Label lbl = new Label();
                // Wall labels join the str_wall resource text with a 1-based row number.
                lbl.Content = TryFindResource("str_wall").ToString() + (i + 1).ToString();
                lbl.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                lbl.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                lbl.Style = (Style)TryFindResource("style_label_4");
                lbl.Padding = new Thickness(0);
                gridMain.Children.Add(lbl);
                Grid.SetRow(lbl, i);
                Grid.SetColumn(lbl, 0);
            }

            //增加Button
            for (int i = 0; i < INPUTCOLS; i++)
            {
                for (int j = 0; j < INPUTROWS; j++)
                {
                    CornerToogleButton btn = new CornerToogleButton();
                    // The Tag records the column, then the row; every handler reads it back as
                    // this two-element array.
                    btn.Tag = new int[] { i, j };
                    // Handlers are attached before IsChecked is set below, so the initial state
                    // also raises Checked, and SetGroup and SetCheckedRow run during the build.
                    btn.MouseEnter += btn_MouseEnter;
                    btn.MouseLeave += btn_MouseLeave;
                    btn.Checked += btn_Checked;
                    btn.Unchecked += btn_Unchecked;
                    // The style is applied only when it is found; otherwise the button keeps its
                    // default style.
                    Style dictStyle = (Style)TryFindResource("style_ctbtn_color_1");
                    if (dictStyle != null)
                    {
                        btn.Style = dictStyle;
                    }
                    btn.Margin = new Thickness(0);
                    gridMain.Children.Add(btn);
                    Grid.SetRow(btn, j);
                    Grid.SetColumn(btn, i + 1);
                    this.InputToggleButtons[i, j] = btn;

                    int index = j;
                    if (DSPParamConfigCollection.DicDSPParamConfig[m_hostIp].TOTALINPUTNUM > 32)
                    {
                        index = j * 2;
                    }
                    if (i >= 32)
                    {
                        index += 1;
                    }
                    switch (m_deviceType)
                    {
                        case EnumDeviceType.dev_44Pro:
                        case EnumDeviceType.dev_86:
                        case EnumDeviceType.dev_86Pro:
                            // Channel i is bit i % 32 of mask element i / 32 in row j; for channel
                            // 40 that is bit 8 of mask[1].
                            btn.IsChecked =( m_inputType==(int)GroupType.input ? _group_normal.input_group[j] : _group_normal.output_group[j]).mask[i / 32].UintGetBitValue(i % 32);
                            break;
                        case EnumDeviceType.dev_44Pro_4aec:
                            // These layouts keep one uint per row, so the channel number itself is
                            // used as the bit index.
                            btn.IsChecked = (m_inputType == (int)GroupType.input ? _group_normal_4aec.input_group[j] : _group_normal_4aec.output_group[j]).UintGetBitValue(i);
                            break;
                        case EnumDeviceType.dev_44Da_Amix:
                            btn.IsChecked = (m_inputType == (int)GroupType.input ? _group_44da.input_group[j] : _group_44da.output_group[j]).UintGetBitValue(i);
                            break;

                        case EnumDeviceType.dev_64Pro:
                            // On either page, the button stays unchecked unless both the input and
                            // the output mask of row j exist.
                            if (_group_64d.input_group[j].mask != null && _group_64d.output_group[j].mask != null)
                            {
                                // Math.Floor of i / 32f equals integer i / 32 for these
                                // non-negative columns.
                                btn.IsChecked = (m_inputType == (int)GroupType.input ? 
                                    _group_64d.input_group[j].mask[(int)Math.Floor(i / (float)32)] : 
                                    _group_64d.output_group[j].mask[(int)Math.Floor(i / (float)32)]).UintGetBitValue(i%32);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        void btn_Unchecked(object sender, RoutedEventArgs e)
        {
            var btn = sender as CornerToogleButton;
            SetGroup(btn, false);
        }

        /// <summary>
        /// The bit is written first, then the same channel is cleared in every other row; each of
        /// those unchecks raises btn_Unchecked and clears that row's bit as well.
        /// </summary>
        void btn_Checked(object sender, RoutedEventArgs e)
        {
            var btn = sender as CornerToogleButton;
            SetGroup(btn, true);
            SetCheckedRow(btn);
        }

        /// <summary>
        /// 设备寄存器赋值
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="checkType"></param>
        private void SetGroup(CornerToogleButton btn,bool checkType)
        {
            if (btn != null)
            {
                int[] index = btn.Tag as int[];
                if (index != null && index.Length == 2)
                {
                    var topIndex = index[0];
                    var leftIndex = index[1];
                    // leftIndex picks the uint for the 4aec and 44DA layouts. When the device has
                    // more than 32 inputs, each row spans two entries: row * 2 for channels 0-31
                    // and row * 2 + 1 for 32 and up, so row 3, channel 40 gives entry 7. The input
                    // count is used on both pages.
                    if (DSPParamConfigCollection.DicDSPParamConfig[m_hostIp].TOTALINPUTNUM > 32)
                    {
                        leftIndex = leftIndex * 2;
                    }
                    if (topIndex >= 32)
                    {
                        leftIndex += 1;
                    }
                    //判断当前类型
                    switch (m_deviceType)
                    {
                        case EnumDeviceType.dev_44Pro:
                        case EnumDeviceType.dev_86:
                        case EnumDeviceType.dev_86Pro:
                            // These layouts use the row from the Tag directly; channel / 32
                            // chooses the mask element and channel % 32 the bit.
                            if (m_inputType == (int)GroupType.input)
                                _group_normal.input_group[index[1]].mask[topIndex / 32] = _group_normal.input_group[index[1]].mask[topIndex / 32].UintSetBitValue(topIndex % 32, checkType);
                            else
                                _group_normal.output_group[index[1]].mask[topIndex / 32] = _group_normal.output_group[index[1]].mask[topIndex / 32].UintSetBitValue(topIndex % 32, checkType);
                            break;
                        case EnumDeviceType.dev_44Pro_4aec:
                            if (m_inputType == (int)GroupType.input)
                                _group_normal_4aec.input_group[leftIndex] = _group_normal_4aec.input_group[leftIndex].UintSetBitValue(topIndex, checkType);
                            else
                                _group_normal_4aec.output_group[leftIndex] = _group_normal_4aec.output_group[leftIndex].UintSetBitValue(topIndex, checkType);
                            break;
                        case EnumDeviceType.dev_44Da_Amix:
                            if (m_inputType == (int)GroupType.input)
                                _group_44da.input_group[leftIndex] = _group_44da.input_group[leftIndex].UintSetBitValue(topIndex, checkType);
                            else
                                _group_44da.output_group[leftIndex] = _group_44da.output_group[leftIndex].UintSetBitValue(topIndex, checkType);
                            break;
                        case EnumDeviceType.dev_64Pro:
                            var row = index[1];
                            var maskIndex = (int)Math.Floor(topIndex / 32f);
                            if (m_inputType == (int)GroupType.input)
                                _group_64d.input_group[row].mask[maskIndex] = _group_64d.input_group[row].mask[maskIndex].UintSetBitValue(topIndex%32, checkType);
                            else
                                _group_64d.output_group[row].mask[maskIndex] = _group_64d.output_group[row].mask[maskIndex].UintSetBitValue(topIndex%32, checkType);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks the button in every other row of the checked button's column. The null check
        /// covers rows not yet created while CreateUI is still building, so during the build only
        /// earlier rows are cleared.
        /// </summary>
        private void SetCheckedRow(CornerToogleButton btn)
        {
            if (btn != null)
            {
                int[] index = btn.Tag as int[];
                if (index != null && index.Length == 2)
                {
                    var topIndex = index[0];
                    var leftIndex = index[1];
                    for (int y = 0; y < InputToggleButtons.GetLength(1); y++)
                    {
                        if (y != leftIndex)
                        {
                            if (InputToggleButtons[topIndex, y] != null)
                            {
                                InputToggleButtons[topIndex, y].IsChecked = false;
                            }
                        }
                    }
                }
            }
        }

        void btn_MouseLeave(object sender, MouseEventArgs e)
        {
            var btn = sender as CornerToogleButton;
            if (btn != null)
            {
                HighLightToogleButton(btn, false);
            }
        }

        void btn_MouseEnter(object sender, MouseEventArgs e)
        {
            var btn = sender as CornerToogleButton;
            if (btn != null)
            {
                HighLightToogleButton(btn, true);
            }
        }

        /// <summary>
        /// 高亮显示Toggle
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="highLight"></param>
        private void HighLightToogleButton(CornerToogleButton btn, bool highLight)
        {
            // Sets or clears the highlight on the whole row and the whole column through the
            // hovered button, drawing a crosshair over the grid.
            if (btn != null)
            {
                int[] index = btn.Tag as int[];
                if (index != null && index.Length == 2)
                {
                    var topIndex = index[0];
                    var leftIndex = index[1];
                    for (int i = 0; i < InputToggleButtons.GetLength(0); i++)
                    {
                        InputToggleButtons[i, leftIndex].IsHighlight = highLight;
                    }
                    for (int j = 0; j < InputToggleButtons.GetLength(1); j++)
                    {
                        InputToggleButtons[topIndex, j].IsHighlight = highLight;
                    }
                }
            }
        }

        /// <summary>
        /// Each uncheck raises btn_Unchecked, so this also clears every bit in the working copy; it
        /// needs CreateUI to have filled InputToggleButtons first.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < InputToggleButtons.GetLength(0); i++)
            {
                for (int j = 0; j < InputToggleButtons.GetLength(1); j++)
                {
                    InputToggleButtons[i,j].IsChecked = false;
                }
            }
        }
    }

    /// <summary>
    /// 编组的通道类型
    /// </summary>
    public enum GroupType
    {
        /// <summary>
        /// The member order fixes input as 0 and output as 1, the values the TabIndex constants and
        /// the int comparisons rely on.
        /// </summary>
        input,
        output
    }

    /// <summary>
    /// 32位编组掩码的按位读写
    /// </summary>
    internal static class GroupMaskExtension
    {
        /// <summary>
        /// Reading is handed to MyConvert.UintGetBitValue.
        /// </summary>
        public static bool UintGetBitValue(this uint value, int index)
        {
            return MyConvert.UintGetBitValue(value, index);
        }

        /// <summary>
        /// Returns a new value instead of changing the argument, which is why callers assign the
        /// result back; for value 5, setting bit 1 gives 7 and clearing bit 0 gives 4.
        /// </summary>
        public static uint UintSetBitValue(this uint value, int index, bool bit)
        {
            return bit ? value | (1u << index) : value & ~(1u << index);
        }
    }
}
