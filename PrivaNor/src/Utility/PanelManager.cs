/*
 * Keeps the application's panels on one stack, adding each pushed panel to MainForm and bringing
 * it to the front, and cleaning up each popped one. A second stack, marks, records panels that
 * Rewind should stop at. Rewind pops until the top is the latest mark, then drops that mark and
 * keeps the panel, or it stops when one panel remains. RewindToHome clears all marks first, so it
 * unwinds to the bottom panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PrivaNor.Panels;

namespace PrivaNor.Utility
{
    public class PanelManager
    {
        /// <summary>
        /// Created on the first getInstance call.
        /// </summary>
        private static PanelManager pm;

        private Stack<PanelBase> panels;

        private Stack<PanelBase> marks;

        public static PanelManager getInstance()
        {
            if (pm == null)
            {
                pm = new PanelManager();
            }
            return pm;
        }

        private PanelManager()
        {
            panels = new Stack<PanelBase>();
            marks = new Stack<PanelBase>();
        }

        public void Push(PanelBaseA panel)
        {
            MainForm.AddPanel(panel);
            panels.Push(panel);
            panels.Peek().BringPanelToFront();
        }

        public void Pop()
        {
            if (panels.Count > 0)
            {
                PanelBase top = panels.Pop();
                if (panels.Count > 0)
                {
                    panels.Peek().BringPanelToFront();
                }
                // The popped panel is cleaned up only after the panel below has been brought to
                // the front.
                top.Cleanup();
            }
        }

        public PanelBase GetTop()
        {
            if (Count() > 0)
            {
                return panels.Peek();
            }
            return null;
        }
        
        public int Count()
        {
            return panels.Count;
        }

        public void Rewind()
        {
            // Never pops the last remaining panel.
            while (panels.Count() > 1)
            {
                if (GetTop() != GetTopMark())
                    Pop();
                else
                {
                    marks.Pop();
                    return;
                }
            }
        }

        private PanelBase GetTopMark()
        {
            if (marks.Count > 0)
            {
                return marks.Peek();
            }
            return null;
        }

        public void RewindToHome()
        {
            while (marks.Count > 0)
                marks.Pop();
            Rewind();
        }

        public void Mark()
        {
            // Skips the push when the top panel is already the latest mark, so the same panel is
            // not marked twice in a row.
            if (Count() > 0 && GetTopMark() != GetTop())
            {
                marks.Push(panels.Peek());
            }
        }
    }
}
