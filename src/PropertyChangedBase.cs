using System.ComponentModel;
using System.Xml.Serialization;

namespace TagTool
{
    /// <summary>
    /// Raises PropertyChanged for the settings grid and devices, and keeps a changed flag that the
    /// lists use to refresh only the rows that changed.
    /// </summary>
    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        protected bool m_HasChanged;
        protected bool m_MuteChangeEvents;

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        [Browsable(false)]
        public bool HasChanged
        {
            get { return m_HasChanged; }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null && !m_MuteChangeEvents)
                handler(this, new PropertyChangedEventArgs(name));
        }

        public void SetChangedFlag()
        {
            m_HasChanged = true;
        }

        public void ResetChangedFlag()
        {
            m_HasChanged = false;
        }
    }
}
