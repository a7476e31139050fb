namespace com.aldalin.brasalordriver.COMPortSniffer.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the icons in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("com.aldalin.brasalordriver.COMPortSniffer.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static Icon DefaultIcon
        {
            get { return (Icon)ResourceManager.GetObject("DefaultIcon"); }
        }

        internal static Icon StartedState
        {
            get { return (Icon)ResourceManager.GetObject("StartedState"); }
        }

        internal static Icon ErrorOccuredState
        {
            get { return (Icon)ResourceManager.GetObject("ErrorOccuredState"); }
        }

        internal static Icon StopedState
        {
            get { return (Icon)ResourceManager.GetObject("StopedState"); }
        }
    }
}
