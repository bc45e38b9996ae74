namespace ZXTapePlayer.Properties
{
    using System.Diagnostics;
    using System.Resources;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Drawing;
    using System.Globalization;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class Resources
    {
        private static CultureInfo resourceCulture;
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static Bitmap Banner
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("Banner", resourceCulture);
            }
        }

        internal static Bitmap Information
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("Information", resourceCulture);
            }
        }

        internal static Bitmap JupiterAce
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("JupiterAce", resourceCulture);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null)){
                    resourceMan = new ResourceManager("ZXTapePlayer.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap Pause
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("Pause", resourceCulture);
            }
        }

        internal static Bitmap Play
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("Play", resourceCulture);
            }
        }

        internal static Bitmap Record
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("Record", resourceCulture);
            }
        }

        internal static Bitmap Reset
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("Reset", resourceCulture);
            }
        }

        internal static Bitmap Spectrum
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("Spectrum", resourceCulture);
            }
        }

        internal static Bitmap Stop
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("Stop", resourceCulture);
            }
        }

        internal static Bitmap ZX80
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("ZX80", resourceCulture);
            }
        }

        internal static Bitmap ZX81
        {
            get
            {
                return (Bitmap)ResourceManager.GetObject("ZX81", resourceCulture);
            }
        }
    }
}
