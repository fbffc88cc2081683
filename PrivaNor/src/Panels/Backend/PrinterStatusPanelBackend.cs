using System.Collections.Generic;
using ZSDK_API.Printer;
using System.Drawing;
using System;
using PrivaNor.Utility;

namespace PrivaNor.Panels.Backend
{
    /// <summary>
    /// One line of status text paired with the color it is shown in.
    /// </summary>
    public class StatusGuiItem
    {
        public String myMsg;
        public Color myColor;

        public StatusGuiItem(String msg, Color color)
        {
            myMsg = msg;
            myColor = color;
        }
    }

    /// <summary>
    /// Logic for the GUI panel that handles printer status
    /// </summary>
    public class PrinterStatusPanelBackend
    {
        /// <summary>
        /// Always returns a list, possibly empty when the printer is neither ready nor reporting
        /// any condition. The ready line comes first, then one line per condition. If reading the
        /// status fails part-way, any line already added is kept and an error line follows.
        /// </summary>
        public List<StatusGuiItem> getNewStatus()
        {
            List<StatusGuiItem> msgs = new List<StatusGuiItem> ();
            
            try
            {
                PrinterStatus status = PrinterController.getPrinterController().getPrinterStatus();

                if (status.IsReadyToPrint)
                {
                    // while I realize green text on white is "off" color wise, it is the highest value 
                    // "green" we can have for ready that is visible against our background
                    msgs.Add(new StatusGuiItem("Printer is ready to print", Color.LimeGreen));
                }

                msgs.AddRange(extractMessages(status));
            }
            catch (Exception) {
                // This exception may occur if the timer tick occurs while the 
                // gui is still disabling due to a dropped bluetooth connection

                msgs.Add(new StatusGuiItem("Error retrieving printer status", Color.Red));
            }

            return msgs;
        }

        /// <summary>
        /// The order of these checks sets the display order. Faults are red and a cold head is
        /// yellow.
        /// </summary>
        private IEnumerable<StatusGuiItem> extractMessages(PrinterStatus status)
        {
            List<StatusGuiItem> msgs = new List<StatusGuiItem>();

            if (status.IsPaused)
            {
                msgs.Add(new StatusGuiItem("Printer is paused", Color.Red));
            }

            if (status.IsHeadOpen)
            {
                msgs.Add(new StatusGuiItem("The head is open", Color.Red));
            }

            if (status.IsHeadTooHot)
            {
                msgs.Add(new StatusGuiItem("The head is too hot", Color.Red));
            }

            if (status.IsPaperOut)
            {
                msgs.Add(new StatusGuiItem("The paper is out", Color.Red));
            }

            if (status.IsRibbonOut)
            {
                msgs.Add(new StatusGuiItem("The ribbon is out", Color.Red));
            }

            if (status.IsReceiveBufferFull)
            {
                msgs.Add(new StatusGuiItem("The receive buffer is full", Color.Red));
            }

            if (status.IsHeadCold)
            {
                msgs.Add(new StatusGuiItem("The head is cold", Color.Yellow));
            }

            return msgs;
        }
    }
}
