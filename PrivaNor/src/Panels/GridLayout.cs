/*
 * Lays controls out in a grid with a fixed number of columns, filling each row left to right
 * before starting the next. Every Add re-runs the whole layout. First each control is widened to
 * the widest control in its column. Then each row's height is taken from its tallest control, and
 * finally every control is positioned. The layout changes the controls' Width, Left and Top
 * directly, and a width is never narrowed again once it has been widened.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace PrivaNor.Panels
{
    class GridLayout
    {
        private int leftMargin;
        private int topMargin;
        private int numColumns;
        /// <summary>
        /// Vertical gap between rows only; controls in the same row touch edge to edge.
        /// </summary>
        private int Spacing = 2;
        private List<Control> myControls;
        private int[] rowHeights;

        public GridLayout(int left, int top, int cols)
        {
            leftMargin = left;
            topMargin = top;
            numColumns = cols;
            myControls = new List<Control>();
        }

        public void Add(Control controlToAdd)
        {
            myControls.Add(controlToAdd);
            reflow();
        }

        public List<Control> GetControls()
        {
            // Returns the live list, not a copy, so the caller sees every control in the order it
            // was added.
            return myControls;
        }

        private void setColumnWidths()
        {
            int[] colWidths = new int[numColumns];
            for (int i = 0; i < colWidths.Count(); i++)
            {
                colWidths[i] = 0;
            }
            for (int i = 0; i < myControls.Count; i++)
            {
                Control current = myControls[i];
                // Control i goes in column i % numColumns. For example, with 2 columns and widths
                // 50, 80, 70 and 30, column 0 becomes 70 and column 1 becomes 80.
                colWidths[i % numColumns] = (current.Width > colWidths[i % numColumns]) ? (current.Width) : (colWidths[i % numColumns]);
            }
            for (int i = 0; i < myControls.Count; i++)
            {
                Control current = myControls[i];
                // Equal widths within a column make the columns line up, because
                // setControlPositions chains each control off the Right of its left neighbour.
                current.Width = colWidths[i % numColumns];
            }
        }

        private int findMaxHeightInRow(int rowNumber)
        {
            int first = rowNumber * numColumns;
            int last = first + numColumns - 1; ///// -1 for 0 base array.
            // A partly filled last row is clamped. For example, 5 controls in 2 columns gives row
            // 2 first=4 and last=5, and last is cut back to 4.
            if (last >= myControls.Count)
            {
                last = myControls.Count - 1;
            }
            int result = 0;
            for (int i = first; i <= last; i++)
            {
                result = (myControls[i].Height > result) ? (myControls[i].Height) : (result);
            }
            return result;
        }

        private void setRowHeights()
        {
            // Ceiling division: 5 controls in 2 columns gives (5+1)/2 = 3 rows.
            int totalRows = (myControls.Count + (numColumns - 1)) / numColumns;
            rowHeights = new int[totalRows];
            for (int i = 0; i < totalRows; i++)
            {
                rowHeights[i] = findMaxHeightInRow(i);
            }
        }

        private void setControlPositions()
        {
            for (int i = 0; i < myControls.Count; i++)
            {
                if ((i % numColumns) == 0)
                {  //Start new row at top margin or after prior row
                    myControls[i].Left = leftMargin;
                    // A new row starts 2 pixels below the previous row, whose height is that of
                    // its tallest control.
                    myControls[i].Top = (i == 0) ? (topMargin) : (myControls[i - numColumns].Top + rowHeights[i / numColumns - 1] + Spacing);
                }
                else
                {
                    // Columns after the first start at the previous control's right edge.
                    myControls[i].Left = myControls[i - 1].Right;
                    myControls[i].Top = myControls[i - 1].Top;
                }
            }
        }

        /// <summary>
        /// The order matters: positions use the widths and the row heights computed by the two
        /// steps before.
        /// </summary>
        private void reflow()
        {
            setColumnWidths();
            setRowHeights();
            setControlPositions();
        }
    }
}
