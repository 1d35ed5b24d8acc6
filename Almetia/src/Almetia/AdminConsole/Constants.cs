using System.Drawing;
using System.Windows.Forms;
using AdminConsole.UI;

namespace AdminConsole
{
    //===========================================================================
    // This class contains all of the application constants. In this simple app,
    // only a few constants are needed.
    // 
    //===========================================================================
    public static class Constants
    {
        /// <summary>
        /// StdFont, KeyBoard and ContextMenuStrip stay null until assigned elsewhere; only
        /// Httptimeout starts with a value.
        /// </summary>
        internal static Font StdFont;
        internal static keyboard KeyBoard;
        internal static int Httptimeout = 60000;
        internal static ContextMenuStrip ContextMenuStrip;
    }
}
