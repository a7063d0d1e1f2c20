/*
 * Holds shared static image sets for group visuals. One is a fixed list of thumbnail bitmaps
 * loaded from pack URIs in the DSP.Theme.Resources assembly. The other is a list of images looked
 * up by key in the running application's resources, with an ImageBrush made from each. The static
 * constructor fills the bitmap list and then calls Init, which fills the resource images and
 * builds the brush list from them, so after each Init call those two lists share count and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SimpleMvvmToolkit;
using DSP.Protocol;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace DSP.ViewModels
{
    public class GroupViewModels
    {
        /// <summary>
        /// Filled only by Init, and it may hold fewer than 17 entries when some keys are missing.
        /// </summary>
        public static List<ImageSource> ListGroupImg;
        /// <summary>
        /// Twelve bitmaps: GroupThumb1 to GroupThumb11, then thumb.png last.
        /// </summary>
        public static List<BitmapImage> WhiteListGroupImg;
        /// <summary>
        /// 编组的画刷：ListGroupImg的各图片
        /// </summary>
        public static List<Brush> GroupBrushList;
        /// <summary>
        /// Runs on first use of the type, and Application.Current must already exist because Init
        /// reads resources from it.
        /// </summary>
        static GroupViewModels()
        {
            WhiteListGroupImg = new List<BitmapImage>
            {   
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb1.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb2.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb3.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb4.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb5.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb6.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb7.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb8.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb9.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb10.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/GroupThumb11.png", UriKind.Absolute)),
                new BitmapImage(new Uri(@"pack://application:,,,/DSP.Theme.Resources;component/NewThemeResources/Image/thumb.png", UriKind.Absolute))
            };
            // Init runs after the bitmap list is built, so both sets are ready once the type is
            // initialised.
            Init();
        }
        /// <summary>
        /// Public, so it can be called again to rebuild ListGroupImg and GroupBrushList from the
        /// current resources; it assigns new lists, so references taken earlier keep the old
        /// contents.
        /// </summary>
        public static void Init()
        {
            // TryFindResource returns null for a missing key and the Where drops it, so later
            // indices shift down: if InputSliderThumbBg3 is missing, index 2 holds
            // InputSliderThumbBg4. A resource found under a key that is not an ImageSource makes
            // the cast throw.
            ListGroupImg = new List<ImageSource>
            {   
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg1"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg2"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg3"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg4"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg5"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg6"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg7"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg8"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg9"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg10"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg11"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg12"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg13"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg14"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg15"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg16"),
                (ImageSource)Application.Current.TryFindResource("InputSliderThumbBg")
            }.Where(who => who != null).ToList();
            // Makes one brush per remaining image, in the same order, so GroupBrushList[i] paints
            // ListGroupImg[i].
            GroupBrushList = ListGroupImg.Select(img => (Brush)new ImageBrush(img)).ToList();
        }
    }
}
