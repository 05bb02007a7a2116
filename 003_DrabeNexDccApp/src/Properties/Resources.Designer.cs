// The client's image resources (Properties/Resources.resx), in the shape Visual Studio's resource
// generator writes: a ResourceManager over the embedded DrabeNex.DccApp.Properties.Resources.
namespace DrabeNex.DccApp.Properties
{
    internal static class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal static System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new System.Resources.ResourceManager("DrabeNex.DccApp.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Globalization.CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        /// <summary>Tray menu image "home" (blank placeholder).</summary>
        internal static Bitmap home => (Bitmap)ResourceManager.GetObject("home", resourceCulture);

        /// <summary>Tray menu image "ignore" (blank placeholder).</summary>
        internal static Bitmap ignore => (Bitmap)ResourceManager.GetObject("ignore", resourceCulture);

        /// <summary>Tray menu image "comset" (blank placeholder).</summary>
        internal static Bitmap comset => (Bitmap)ResourceManager.GetObject("comset", resourceCulture);

        /// <summary>Tray menu image "connect" (blank placeholder).</summary>
        internal static Bitmap connect => (Bitmap)ResourceManager.GetObject("connect", resourceCulture);

        /// <summary>Tray menu image "cog" (blank placeholder).</summary>
        internal static Bitmap cog => (Bitmap)ResourceManager.GetObject("cog", resourceCulture);

        /// <summary>Tray menu image "log" (blank placeholder).</summary>
        internal static Bitmap log => (Bitmap)ResourceManager.GetObject("log", resourceCulture);

        /// <summary>Tray menu image "about" (blank placeholder).</summary>
        internal static Bitmap about => (Bitmap)ResourceManager.GetObject("about", resourceCulture);

        /// <summary>Tray menu image "refresh" (blank placeholder).</summary>
        internal static Bitmap refresh => (Bitmap)ResourceManager.GetObject("refresh", resourceCulture);

        /// <summary>Tray menu image "rfgw" (blank placeholder).</summary>
        internal static Bitmap rfgw => (Bitmap)ResourceManager.GetObject("rfgw", resourceCulture);

        /// <summary>Tray menu image "close" (blank placeholder).</summary>
        internal static Bitmap close => (Bitmap)ResourceManager.GetObject("close", resourceCulture);
    }
}
