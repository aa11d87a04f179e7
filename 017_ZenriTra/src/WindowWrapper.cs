using System;
using System.Windows.Forms;


namespace ZenriTra
{
    /// <summary>
    /// Implements the <see cref="System.Windows.Forms.IWin32Window"/>
    /// interface without deriving from <see cref="System.Windows.Forms.Control"/>.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        /// <summary>
        /// Stores the handle as given; nothing is checked or owned here.
        /// </summary>
        private IntPtr _hwnd;

        /// <summary>
        /// A zero handle is kept as it is, unchanged.
        /// </summary>
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        #region IWin32Window Members

        public IntPtr Handle
        {
            get { return _hwnd; }
        }

        #endregion
    }
}
