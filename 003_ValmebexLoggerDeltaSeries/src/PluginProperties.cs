using System.ComponentModel;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Base of a plug-in's settings; tells listeners which setting changed.
    /// </summary>
    public abstract class PluginProperties : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
