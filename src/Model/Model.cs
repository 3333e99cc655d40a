/*
 * Small supporting types: event arguments that record which slide panel raised an event, and a
 * configuration file's name and path.
 */
using System;

namespace DalneTec.Model
{
    internal class Model
    {
    }

    public class SlideEventArgs : EventArgs
    {
        public SlideEventArgs(SlidePanels pnl)
        {
            From = pnl;
        }

        public SlidePanels From { get; set; }
    }

    public class ConfigPath
    {
        private string _name;

        public string fileName
        {
            get
            {
                return _name;
            }
            set
            {
                // A null value is ignored, so once a name is set it never becomes null again,
                // although an empty string still replaces it.
                if (value != null)
                {
                    _name = value;
                }
            }
        }

        public string filePath { get; set; }
    }
}
