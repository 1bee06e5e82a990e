using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SolroFen.Frontend.Controls.DotNetActiveX
{
    /// <summary>
    /// Base of the user controls hosted in an ActiveX container. The host hands over its window
    /// with SetSubclassHwnd, and every notification of the control goes to that window through
    /// the Win32 SendMessage, like the imports of the derived controls.
    /// </summary>
    public class ActiveXUserControl : UserControl
    {
        private HandleRef m_Hwnd;

        /// <summary>
        /// The host window the messages go to. Empty until SetSubclassHwnd was called.
        /// </summary>
        public HandleRef Hwnd
        {
            get
            {
                return m_Hwnd;
            }
        }

        public void SetSubclassHwnd(HandleRef i_Hwnd)
        {
            m_Hwnd = i_Hwnd;
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(HandleRef hwnd, uint wMsg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(HandleRef hwnd, uint wMsg, int wParam, string lParam);
    }
}
