/*
 * Plain data classes that describe a user-built control panel: app info with a page size, a list
 * of pages holding UI elements with frames, colors and titles, and a global config. Nested objects
 * are created along with their owner, so a freshly constructed instance has them in place;
 * Pages.uiElements and the string fields start null. Element classes derive from ElmentBase, which
 * carries the element type, name, frame and an IP address string.
 */
using System.Collections.Generic;

namespace DSP.Models.json
{
    public class UserJson
    {
        public AppInfo appInfo = new AppInfo();
        public List<Pages> pages = new List<Pages>();
        public GlobalConfig globalConfig = new GlobalConfig();
    }

    public class AppInfo
    {
        public string appIcon;
        public string appName;
        public PageSize pageSize = new PageSize();

    }

	public class PageSize
	{
		public int width;
		public int height;
    }

    public class Pages
	{
		public string name;
		public int index;
		/// <summary>
		/// uiElements is not initialized, so it is null until assigned, unlike the other lists in
		/// these classes.
		/// </summary>
		public List<ElmentBase> uiElements;
		public bool usingGlobalBackground;
		public MImage image = new MImage();
		public BackgroundColor backgroundColor = new BackgroundColor();
	}

	public class ElmentBase
	{
		 public EnumElementType eType;
		public string eName;
		public Frame frame = new Frame();
		public string ipaddr;
	}

	/// <summary>
	/// TitleElementBase adds a Title, so labels, buttons and check buttons share text, font, color
	/// and alignment settings.
	/// </summary>
	public class TitleElementBase : ElmentBase
	{
		public Title title = new Title();
	}

	public class MLabel : TitleElementBase
	{
		public BackgroundColor backgroundColor = new BackgroundColor();
	}

	public class MButton : TitleElementBase 
	{
		public BackgroundColor backgroundColor = new BackgroundColor();
		/// <summary>
		/// A button holds a list of commands, kept in insertion order. Each CMD carries its own
		/// target Device, type, code, button state, send type, delay and contents.
		/// </summary>
		public List<CMD> cmd = new List<CMD>();
		public int preset;
		public bool isSystemCmd;

	}
	public class MCheckButton : TitleElementBase
	{
		public BackgroundColor backgroundColor = new BackgroundColor();
		public Device device = new Device();
		public List<CMD> cmd = new List<CMD>();
		public bool isSystemCmd;
		public MSystemCmd systemCmd = new MSystemCmd();
	}
	/// <summary>
	/// MImage is both an element type and the background image of a Pages entry.
	/// </summary>
	public class MImage : ElmentBase 
	{
		public string imageName;
		public ImageContent image = new ImageContent();
	}

	public class MChan : ElmentBase 
	{
		public ChanInfo chanInfo = new ChanInfo();

		public Device device = new Device();
		public TextColor textColor = new TextColor();
		public BackgroundColor backgroundColor = new BackgroundColor();
	}
	public class MPreset : ElmentBase 
	{
		public PresetInfo presetInfo = new PresetInfo();

		public Device device = new Device();
	}

	public class MatrixEl : ElmentBase 
	{
		public MatrixInfo matrixInfo = new MatrixInfo();
	}

	 

	public class CMD
	{
		public Enum_CMDType cmdType;
		public EnumCode cmdCode;
		public EnumButtonState buttonState;
		public int sendType;
		public int delayTime;
		public string contents;
		public Device device = new Device();
	}

	/// <summary>
	/// originX and originY are doubles while width and height are ints, so a frame can sit at a
	/// fractional position but always has a whole-number size.
	/// </summary>
	public class Frame
	{
		public double originX;
		public double originY;
		public int width;
		public int height;
		public int orderIndex;
		public int cornerRadius;
		public string borderColor;
		public int borderWidth;
	}

	public class ChanInfo
	{
		public int dir;
		public int chanIndex; 
	}

	public class Device
	{
		public string ipAddr;
		public int port;
	}
	public class MatrixInfo
	{ 
		public string inputs;
		public string outputs;
	} 
	public class PresetInfo
	{ 
		public string presets;
	}

	public class BackgroundColor
	{
		public string normal;
		public string select;
	}

	public class Title
	{
		public string textValue;
		public string fontFamily;
		public int fontSize;
		public bool bold;
		public bool italic;
		public TextColor textColor = new TextColor();

		public TextAlignment textAlignment = new TextAlignment();
		public BackgroundColor backgroundColor = new BackgroundColor();
	}

	/// <summary>
	/// 图片内容：Base64的图片数据及填充方式
	/// </summary>
	public class ImageContent
	{
		public string imageData;
		public int imageFillMode;
	}

	/// <summary>
	/// 选择按钮的系统命令（通道及命令类型）
	/// </summary>
	public class MSystemCmd
	{
		public int ChanIndex_In;
		public int ChanIndex_Out;
		public EnumCMDType CMDType;
		public EnumInputType InputType;
	}

	public class TextColor
	{
		public string normal;
		public string selecte;
	}

	public class TextAlignment
	{
		public int verticalAlignment;
		public int horizontalAlignment;
	}
}
