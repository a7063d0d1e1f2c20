/*
 * Draggable element whose constructor loads the XAML and then runs init, so named parts from the
 * markup exist before init runs.
 */
using DSP.Theme.Controls;

namespace DSP.View.UserElement
{
    public partial class us_recorder : DragBaseElement
    {
        public us_recorder()
        {
            InitializeComponent();
            init();
        }

        void init() //초기화
        {
            
        }
        #region 이벤트헨들러
        void Del_click()
        {

        }
        void Rec_check()
        {

        }
        #endregion
    }
}
