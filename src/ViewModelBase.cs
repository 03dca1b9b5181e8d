/*
 * Base for view models that raises PropertyChanged with a caller-supplied name, and does nothing
 * when no handler is subscribed.
 */
using System.ComponentModel;

namespace SmartAudio.General
{
    public class ViewModelBase:INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged( string info )
        {
            if( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( info ) );

            }
        }
    }
}
