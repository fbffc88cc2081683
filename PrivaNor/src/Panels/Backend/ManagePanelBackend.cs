using System;
using System.Threading;
using PrivaNor.Utility;
using PrivaNor.Widgets;

namespace PrivaNor.Panels.Backend
{
    /// <summary>
    /// The printer tools offered by ManagePanel.
    /// </summary>
    public class ManagePanelBackend
    {
        /// <summary>
        /// Runs the action on a worker thread under the wait cursor. A failure is reported as a lost
        /// connection, and the connection is closed, as the demo panels do after a failed print.
        /// </summary>
        public static Thread executeWithWaitCursor(Action action)
        {
            Thread worker = new Thread(delegate()
            {
                using (new ZebraWaitCursor())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception)
                    {
                        ZMsgBox.ShowError("No printer connection");
                        PrinterController.getPrinterController().disconnect();
                    }
                }
            });
            worker.Start();
            return worker;
        }

        public void printConfigLabel()
        {
            PrinterController.getPrinterController().SendConfigLabel();
        }

        public void resetPrinter()
        {
            PrinterController.getPrinterController().ResetPrinter();
        }

        public void defaultPrinter()
        {
            PrinterController.getPrinterController().DefaultPrinter();
        }

        public void calibrateMedia()
        {
            PrinterController.getPrinterController().CalibrateMedia();
        }
    }
}
