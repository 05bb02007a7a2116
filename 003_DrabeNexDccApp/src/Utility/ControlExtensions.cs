using System.Reflection;

namespace DrabeNex.DccApp.Utility
{
    public static class ControlExtensions
    {
        /// <summary>Sets the protected DoubleBuffered property of any control (less flicker while drawing).</summary>
        public static void DoubleBuffered(this Control control, bool enabled)
        {
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(control, enabled, null);
        }
    }
}
