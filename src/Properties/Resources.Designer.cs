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
                object obj2 = ResourceManager.GetObject("Banner", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static Bitmap Information
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Information", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static Bitmap JupiterAce
        {
            get
            {
                object obj2 = ResourceManager.GetObject("JupiterAce", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null)){
                    ResourceManager manager = new ResourceManager("ZXTapePlayer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        internal static Bitmap Pause
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Pause", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static Bitmap Play
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Play", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static Bitmap Record
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Record", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static Bitmap Reset
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Reset", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static Bitmap Spectrum
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Spectrum", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static Bitmap Stop
        {
            get
            {
                object obj2 = ResourceManager.GetObject("Stop", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static Bitmap ZX80
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ZX80", resourceCulture);
                return (Bitmap)obj2;
            }
        }

        internal static Bitmap ZX81
        {
            get
            {
                object obj2 = ResourceManager.GetObject("ZX81", resourceCulture);
                return (Bitmap)obj2;
            }
        }
    }
}
