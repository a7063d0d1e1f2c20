/*
 * A serializable model for a check button. It holds colours for the checked state, lists of
 * commands for checking and unchecking, and a SystemCmd that describes a system command. Each
 * colour is kept both as a WPF Brush and as an ARGB hex string, and the two are linked through
 * their setters: a brush setter writes the string, and a string setter builds a new
 * SolidColorBrush. Setters call the inherited NotifyPropertyChanged so that bound views refresh.
 * Clone and SetData copy the same fields in the same order. SystemCmd works out three Visibility
 * values from its InputType.
 */
using DSP.Models;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using DSP.Common;
using System.ComponentModel;
using System.Windows;
namespace DSP.User.Models
{
    [Serializable]
    public class UserCheckButton : UserBase
    {
        /// <summary>
        /// Brush fields are not serialized, so deserialization restores only the string fields. The
        /// checked brushes can then be rebuilt by assigning CheckedBackgroundStr and
        /// CheckedForgroundStr.
        /// </summary>
        [NonSerialized]
        private Brush checkedForeground;
        [NonSerialized]
        private Brush checkedBackground;
        [NonSerialized]
        private Brush end_checkedForeground;
        [NonSerialized]
        private Brush end_checkedBackground;

        /// <summary>
        /// These string fields are also excluded from serialization, so no form of the End_ colours
        /// survives a serialize and deserialize round trip.
        /// </summary>
        [NonSerialized]
        private string end_checkedBackgroundStr;
        [NonSerialized]
        private string end_checkedForgroundStr;

        /// <summary>
        /// These defaults are in the ARGB hex form that ColorConverter parses. The string setters
        /// fall back to the same literals when they are given null or an empty string.
        /// </summary>
        private string checkedBackgroundStr = "#FFFF0000";
        private string checkedForgroundStr  = "#FFFFFFFF";
        private bool isChecked = false;

        public Brush CheckedForeground
        {
            get { return checkedForeground; }
            set
            {
                checkedForeground = value;
                if (value != null)
                {
                    // For a SolidColorBrush, ToString gives ARGB hex that the Str setter can parse
                    // back. A null brush leaves the previous string in place, so the string and
                    // the brush can disagree afterwards.
                    checkedForgroundStr = value.ToString();
                }

                NotifyPropertyChanged("CheckedForeground");
            }
        }
        public Brush CheckedBackground
        {
            get { return checkedBackground; }
            set
            {
                checkedBackground = value;
                if (value != null )
                {
                    checkedBackgroundStr = value.ToString();
                }
                NotifyPropertyChanged("CheckedBackground");
            }
        }

        /// <summary>
        /// A valid string replaces the brush with a new SolidColorBrush. Null or empty stores the
        /// default string but leaves the brush and raises no notification. A string ColorConverter
        /// cannot parse throws before either field is assigned.
        /// </summary>
        public string CheckedBackgroundStr
        {
            get { return checkedBackgroundStr; }
            set
            {
                if ( !String.IsNullOrEmpty(value))
                {
                    checkedBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
                    NotifyPropertyChanged("CheckedBackground");
                }
                else
                {
                    value = "#FFFF0000";
                }
                checkedBackgroundStr = value;
            }
        }

        [CompileAttribute()]
        public Brush End_CheckedForeground
        {
            get { return end_checkedForeground; }
            set
            {
                end_checkedForeground = value;
                if (value != null)
                {
                    end_checkedForgroundStr = value.ToString();
                }

                NotifyPropertyChanged("End_CheckedForeground");
            }
        }
        [CompileAttribute()]
        public Brush End_CheckedBackground
        {
            get { return end_checkedBackground; }
            set
            {
                end_checkedBackground = value;
                if (value != null)
                {
                    end_checkedBackgroundStr = value.ToString();
                }
                NotifyPropertyChanged("End_CheckedBackground");
            }
        }

        /// <summary>
        /// Unlike CheckedBackgroundStr, this setter has no default: null or empty is stored as
        /// given and the brush stays as it was.
        /// </summary>
        public string End_CheckedBackgroundStr
        {
            get { return end_checkedBackgroundStr; }
            set
            {
                if ( !string.IsNullOrEmpty(value))
                {
                    end_checkedBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
                    NotifyPropertyChanged("End_CheckedBackground");
                }
                end_checkedBackgroundStr = value;
            }
        }

        /// <summary>
        /// This works like CheckedBackgroundStr, with its own default used for null or empty input.
        /// </summary>
        public string CheckedForgroundStr
        {
            get { return checkedForgroundStr; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    checkedForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
                    NotifyPropertyChanged("CheckedForeground");
                }
                else
                {
                    value = "#FFFFFFFF";
                }
                checkedForgroundStr = value;
                
            }
        }
        /// <summary>
        /// Null or empty is stored unchanged and the end foreground brush is kept.
        /// </summary>
        public string End_CheckedForgroundStr
        {
            get { return end_checkedForgroundStr; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    end_checkedForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
                    NotifyPropertyChanged("End_CheckedForeground");
                }
                end_checkedForgroundStr = value;

            }
        }

        /// <summary>
        /// Change is announced on every assignment, even when the value is the same.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }
        /// <summary>
        /// Both command lists start out empty rather than null. The setters accept any collection,
        /// including null, and replace the reference.
        /// </summary>
        private ObservableCollection<CustomCmd> listCmdChecked = new ObservableCollection<CustomCmd>();
        public ObservableCollection<CustomCmd> ListCmdChecked
        {
            get { return listCmdChecked; }
            set
            {
                listCmdChecked = value;
                NotifyPropertyChanged("ListCmdChecked");
            }
        }
        private ObservableCollection<CustomCmd> listCmdUnChecked = new ObservableCollection<CustomCmd>();
        public ObservableCollection<CustomCmd> ListCmdUnChecked
        {
            get { return listCmdUnChecked; }
            set
            {
                listCmdUnChecked = value;
                NotifyPropertyChanged("ListCmdUnChecked");
            }
        }
        private bool isSystemCmd = false;
        /// <summary>
        /// IsSystemCmd and IsCustomCmd exclude each other only when one of them is set to true.
        /// Setting IsSystemCmd to true sets IsCustomCmd to false through its property, which raises
        /// that notification too. The equality guard stops the recursion, because setting a value
        /// to false never touches the other flag. Setting either one to false can leave both false.
        /// </summary>
        public bool IsSystemCmd
        {
            get { return isSystemCmd; }
            set
            {
                if (isSystemCmd != value)
                {
                    isSystemCmd = value;
                    if (value == true)
                    {
                        IsCustomCmd = false;
                    }
                    NotifyPropertyChanged("IsSystemCmd");
                }
            }
        }

        /// <summary>
        /// Defaults to true, so a new button starts as a custom command with IsSystemCmd false.
        /// </summary>
        private bool isCustomCmd = true;
        public bool IsCustomCmd
        {
            get { return isCustomCmd; }
            set
            {
                if (isCustomCmd != value)
                {
                    isCustomCmd = value;
                    if (value == true)
                    {
                        IsSystemCmd = false;
                    }
                    NotifyPropertyChanged("IsCustomCmd");

                }
            }
        }

        /// <summary>
        /// The field is public next to its property; writing to it directly skips the CMDType
        /// notification.
        /// </summary>
        public SystemCmd cmdType;
        public SystemCmd CMDType
        {
            get { return cmdType; }
            set
            {
                cmdType = value;
                NotifyPropertyChanged("CMDType");
            }
        }

        /// <summary>
        /// CMDType is given a new SystemCmd here because Clone and SetData call CMDType.Clone()
        /// without a null check.
        /// </summary>
        public UserCheckButton() : base()
        {
            CMDType = new SystemCmd();
        }

        

        /// <summary>
        /// Each checked colour is set first through its brush and then through its string. The
        /// string setter then replaces the brush with a new SolidColorBrush built from the source
        /// string, so whenever that string is non-empty the string decides the final colour.
        /// Copying IsSystemCmd before IsCustomCmd reproduces the source flags. For example, with
        /// source flags true and false, the first assignment also clears IsCustomCmd, and the
        /// second is a no-op.
        /// </summary>
        public override object Clone()
        {
            UserCheckButton newCmd = new UserCheckButton();
            newCmd.MWidth = MWidth;
            newCmd.MHeight = MHeight;
            newCmd.IPAddr = IPAddr;
            newCmd.Title = Title;
            newCmd.FontSize = FontSize;
            newCmd.Foreground = Foreground;
            newCmd.MHeight = MHeight;
            newCmd.MWidth = MWidth;
            newCmd.MFontFamily = MFontFamily;
            newCmd.MFontstyle = MFontstyle;
            newCmd.MFontWeight = MFontWeight;
            newCmd.IsItalic = IsItalic;
            newCmd.IsBold = IsBold;
            newCmd.ForegroundStr = ForegroundStr;
            newCmd.MFontFamilyStr = MFontFamilyStr;
            newCmd.BackgroundStr = BackgroundStr;
            newCmd.MCorner = MCorner;
            newCmd.BorderBrushStr = this.BorderBrushStr;
            newCmd.MBorderSize = this.MBorderSize;
            newCmd.IsSystemCmd = IsSystemCmd;
            newCmd.IsCustomCmd = IsCustomCmd;

            // The command lists go through Lib.Clone instead of having the source collection
            // references assigned.
            newCmd.ListCmdChecked = Lib.Clone<CustomCmd>(ListCmdChecked);
            newCmd.ListCmdUnChecked = Lib.Clone<CustomCmd>(ListCmdUnChecked);

            newCmd.CheckedForeground = CheckedForeground;
            newCmd.CheckedForgroundStr = CheckedForgroundStr;

            newCmd.CheckedBackground = CheckedBackground;
            newCmd.CheckedBackgroundStr = CheckedBackgroundStr;

            newCmd.IsChecked = IsChecked;

            // SystemCmd.Clone returns a new instance, so later edits to the clone's command
            // settings do not change this button's CMDType.
            newCmd.CMDType = CMDType.Clone();

            return newCmd;
        }



        /// <summary>
        /// This copies the same fields as Clone, but onto an existing instance, so every assignment
        /// raises its change notification for bound views. A null btn, or a btn whose CMDType is
        /// null, throws.
        /// </summary>
        public void SetData(UserCheckButton btn)
        {
            this.MWidth = btn.MWidth;
            this.MHeight = btn.MHeight;
            this.IPAddr = btn.IPAddr;
            this.Title = btn.Title;
            this.FontSize = btn.FontSize;
            this.Foreground = btn.Foreground;
            this.MHeight = btn.MHeight;
            this.MWidth = btn.MWidth;
            this.MFontFamily = btn.MFontFamily;
            this.MFontstyle = btn.MFontstyle;
            this.MFontWeight = btn.MFontWeight;
            this.IsItalic = btn.IsItalic;
            this.IsBold = btn.IsBold;
            this.ForegroundStr = btn.ForegroundStr;
            this.MFontFamilyStr = btn.MFontFamilyStr;
            this.BackgroundStr = btn.BackgroundStr;
            this.MCorner = btn.MCorner;
            this.BorderBrushStr = btn.BorderBrushStr;
            this.MBorderSize = btn.MBorderSize;
            

            this.IsSystemCmd = btn.IsSystemCmd;
            this.IsCustomCmd = btn.IsCustomCmd;

            this.ListCmdChecked = Lib.Clone<CustomCmd>(btn.ListCmdChecked);
            this.ListCmdUnChecked = Lib.Clone<CustomCmd>(btn.ListCmdUnChecked);

            // The brush is assigned and then overwritten by the string setter on the next line, as
            // in Clone.
            this.CheckedForeground = btn.CheckedForeground;
            this.CheckedForgroundStr = btn.CheckedForgroundStr;
            this.CheckedBackground = btn.CheckedBackground;
            this.CheckedBackgroundStr = btn.CheckedBackgroundStr;
            this.IsChecked = btn.IsChecked;

            this.CMDType = btn.CMDType.Clone();
        }
    }

    /// <summary>
    /// Holds the input type, the in and out channel indexes and the command type. It also holds
    /// three Visibility flags that are recomputed only when InputType is set.
    /// </summary>
    [Serializable]
    public class SystemCmd : INotifyPropertyChanged
    {
        private EnumInputType inputType;
        private int chanIndex_in;
        private int chanIndex_out;
        private EnumCMDType cmdType;

        /// <summary>
        /// Visibility fields are not serialized. After deserialization they hold the enum default,
        /// Visibility.Visible, until InputType is set again.
        /// </summary>
        [NonSerialized]
        private Visibility chanIndexVisible_out;
        [NonSerialized]
        private Visibility controlTypeVisible;
        [NonSerialized]
        private Visibility chanIndexVisible_in;
        public EnumInputType InputType
        {
            get { return inputType; }
            set
            {
                // Because the visibilities are recomputed on every assignment, setting InputType
                // again to its current value still resets any visibility that was changed by hand.
                inputType = value;
                // INPUT shows neither channel index. OUTPUT shows only the input index, and SYSTEM
                // only the output index. MATRIX shows both indexes and hides the control type. Any
                // other value leaves all three visibilities unchanged.
                switch (value)
                {
                    case EnumInputType.INPUT:
                        ChanIndexVisible_In = Visibility.Collapsed;
                        ChanIndexVisible_Out = Visibility.Collapsed;
                        ControlTypeVisible = Visibility.Visible;
                        break;
                    case EnumInputType.OUTPUT:
                        ChanIndexVisible_In = Visibility.Visible;
                        ChanIndexVisible_Out = Visibility.Collapsed;
                        ControlTypeVisible = Visibility.Visible;
                        break;
                    case EnumInputType.SYSTEM:
                        ChanIndexVisible_In = Visibility.Collapsed;
                        ChanIndexVisible_Out = Visibility.Visible;
                        ControlTypeVisible = Visibility.Visible;
                        break;
                    case EnumInputType.MATRIX:
                        ChanIndexVisible_In = Visibility.Visible;
                        ChanIndexVisible_Out = Visibility.Visible;
                        ControlTypeVisible = Visibility.Collapsed;
                        break;
                }
                // InputType is announced after the visibility notifications, so a listener that
                // reacts to it sees the visibilities already updated.
                NotifyPropertyChanged("InputType");
            }
        }
        /// <summary>
        /// The channel indexes are stored without any range check.
        /// </summary>
        public int ChanIndex_In
        {
            get { return chanIndex_in; }
            set
            {
                chanIndex_in = value;
                NotifyPropertyChanged("ChanIndex_In");
            }
        }
        public int ChanIndex_Out
        {
            get { return chanIndex_out; }
            set
            {
                chanIndex_out = value;
                NotifyPropertyChanged("ChanIndex_Out");
            }
        }

        public EnumCMDType CMDType
        {
            get { return cmdType; }
            set
            {
                cmdType = value;
                NotifyPropertyChanged("CMDType");
            }
        }

        public Visibility ChanIndexVisible_Out
        {
            get { return chanIndexVisible_out; }
            set
            {
                chanIndexVisible_out = value;
                NotifyPropertyChanged("ChanIndexVisible_Out");
            }
        }

        public Visibility ControlTypeVisible
        {
            get { return controlTypeVisible; }
            set
            {
                controlTypeVisible = value;
                NotifyPropertyChanged("ControlTypeVisible");
            }
        }

        public Visibility ChanIndexVisible_In
        {
            get { return chanIndexVisible_in; }
            set
            {
                chanIndexVisible_in = value;
                NotifyPropertyChanged("ChanIndexVisible_In");
            }
        }

        /// <summary>
        /// The event's backing field is excluded from serialization, so subscribers are not carried
        /// along and the event has no handlers after deserialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached. Before any subscription, the setters
        /// just store their values.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The event's handlers are not carried over to the copy.
        /// </summary>
        public SystemCmd Clone()
        {
            SystemCmd newCmd = new SystemCmd();
            // These two copies are overwritten when InputType is set below, for INPUT, OUTPUT,
            // SYSTEM and MATRIX. ControlTypeVisible is never copied directly: it takes its value
            // from the InputType switch and otherwise stays Visible.
            newCmd.ChanIndexVisible_In = ChanIndexVisible_In;
            newCmd.ChanIndexVisible_Out = ChanIndexVisible_Out;

            newCmd.ChanIndex_In = ChanIndex_In;
            newCmd.ChanIndex_Out = ChanIndex_Out;
            // InputType is assigned after the visibility copies. For example, a source with
            // InputType MATRIX ends with both channel indexes Visible and ControlTypeVisible
            // Collapsed, whatever visibilities were copied before.
            newCmd.InputType = InputType;
            newCmd.CMDType = CMDType;

            return newCmd;
        }
    }

   
}
