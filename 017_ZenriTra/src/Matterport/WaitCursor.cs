/*
 * Shows the wait cursor for the lifetime of an instance, and puts back the previous cursor when
 * the instance is disposed.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra.Matterport
{
    public class WaitCursor : IDisposable
    {
        Cursor m_cursorOld;

        public WaitCursor()
        {
            m_cursorOld = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        #region " IDisposable Support "
        private bool _disposedValue;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag limits the restore to the first Dispose call. The class has no finalizer, so
        /// the cursor comes back only through Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if ((!_disposedValue))
            {
                Cursor.Current = m_cursorOld;
            }
            _disposedValue = true;
        }
        #endregion
    }
}
