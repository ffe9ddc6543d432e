using System.Threading;
using System.Windows.Forms;
using GarneBex.OfficeCommon.Dialogs;

namespace GarneBex.OfficeCommon.Services
{
    /// <summary>
    /// Shows the ProgressBarDialog, owned by the host's window, while a long task runs on the
    /// caller's thread. The dialog has a thread and message loop of its own so it keeps painting;
    /// Stop closes it from the caller's thread.
    /// </summary>
    public static class ProgressBarService
    {
        private static ProgressBarDialog _dialog;

        /// <summary>
        /// The host's main window, owner of the dialog.
        /// </summary>
        public static NativeWindow NativeWindow { get; set; }

        public static void Start()
        {
            Stop();
            var owner = NativeWindow;
            var shown = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                var dialog = new ProgressBarDialog();
                dialog.Load += (s, e) =>
                {
                    _dialog = dialog;
                    shown.Set();
                };
                try
                {
                    dialog.ShowDialog(owner);
                }
                finally
                {
                    shown.Set();
                    dialog.Dispose();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            shown.WaitOne();
        }

        /// <summary>
        /// Does nothing when no dialog is showing.
        /// </summary>
        public static void Stop()
        {
            var dialog = Interlocked.Exchange(ref _dialog, null);
            if (dialog != null && !dialog.IsDisposed)
            {
                dialog.Invoke(new InvokeClose(dialog.Close));
            }
        }
    }
}
