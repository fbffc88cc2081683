using System;
using System.Windows.Forms;

namespace PrivaNor.Widgets
{
    /// <summary>
    /// Shows the wait cursor for as long as it lives: using (new ZebraWaitCursor()) { ... }
    /// </summary>
    public class ZebraWaitCursor : IDisposable
    {
        public ZebraWaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = Cursors.Default;
        }
    }
}
