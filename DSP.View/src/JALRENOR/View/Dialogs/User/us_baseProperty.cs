/*
 * A UserControl base whose BindData does nothing until a subclass overrides it, while
 * NotifyPropertyChanged passes a given sender and arguments on to PropertyChanged when a handler
 * is attached.
 */
namespace JALRENOR.View.Dialogs.User
{
    using System.ComponentModel;
    using System.Windows.Controls;

    public class us_baseProperty : UserControl
    {
        public virtual void BindData(object data)
        {
        }

        protected void NotifyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(sender, e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
