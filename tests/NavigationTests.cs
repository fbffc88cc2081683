using System.Windows.Forms;
using PrivaNor.Panels;
using PrivaNor.Utility;
using Xunit;

namespace PrivaNor.Tests
{
    public class NavigationTests
    {
        public NavigationTests()
        {
            TestOptions.Fresh();
            StandIns.Start();
            Ui.Get(() => { PanelManager.getInstance().RewindToHome(); return 0; });
        }

        [Fact]
        public void HomeScreenEnablesDisconnectOnlyWhileConnected()
        {
            Assert.IsType<MainPanel>(Ui.Get(() => PanelManager.getInstance().GetTop()));
            Assert.Equal("Exit", Ui.Get(() => MainForm.rightMenuItem.Text));
            Assert.False(Ui.Get(() => MainForm.leftMenuItem.MenuItems[2].Enabled));

            PrinterController controller = StandIns.Connect(StandIns.Zpl);
            // WaitUntil polls instead of reading once, because the item may become enabled only
            // after Connect returns.
            Assert.True(Ui.WaitUntil(() => MainForm.leftMenuItem.MenuItems[2].Enabled));

            Ui.Get(() => { MainForm.leftMenuItem.MenuItems[2].PerformClick(); return 0; });
            Assert.False(controller.isConnected());
            Assert.True(Ui.WaitUntil(() => !MainForm.leftMenuItem.MenuItems[2].Enabled));
        }

        [Fact]
        public void PanelStackPushesPopsRewindsToMarksAndHome()
        {
            PanelManager panels = PanelManager.getInstance();
            Ui.Get(() =>
            {
                panels.Push(new FindPrintersPanel());
                // Mark records the stack with FindPrintersPanel on top, and Rewind later returns
                // to that point.
                panels.Mark();
                panels.Push(new ManualNetworkConnectPanel());
                panels.Push(new ManualUsbConnectPanel());
                return 0;
            });
            // Four panels: the home MainPanel plus the three pushed.
            Assert.Equal(4, Ui.Get(() => panels.Count()));
            Assert.Equal("Connect", Ui.Get(() => MainForm.rightMenuItem.Text));

            Ui.Get(() => { panels.Pop(); return 0; });
            Assert.IsType<ManualNetworkConnectPanel>(Ui.Get(() => panels.GetTop()));

            // Rewind drops ManualNetworkConnectPanel, the one panel still above the mark.
            Ui.Get(() => { panels.Rewind(); return 0; });
            Assert.IsType<FindPrintersPanel>(Ui.Get(() => panels.GetTop()));

            Ui.Get(() => { panels.Push(new ManagePanel()); panels.RewindToHome(); return 0; });
            Assert.Equal(1, Ui.Get(() => panels.Count()));
            Assert.IsType<MainPanel>(Ui.Get(() => panels.GetTop()));
            Assert.Equal("Exit", Ui.Get(() => MainForm.rightMenuItem.Text));
        }

        [Fact]
        public void RightSoftKeyActsOnTheTopPanelAndBackStopsAtHome()
        {
            PanelManager panels = PanelManager.getInstance();
            Ui.Get(() => { MainForm.leftMenuItem.MenuItems[3].PerformClick(); return 0; });
            Assert.IsType<AboutPanel>(Ui.Get(() => panels.GetTop()));
            Assert.Equal("Close", Ui.Get(() => MainForm.rightMenuItem.Text));

            // The right soft key closes the About panel, returning to home and restoring the Exit
            // label.
            Ui.Get(() => { MainForm.rightMenuItem.PerformClick(); return 0; });
            Assert.IsType<MainPanel>(Ui.Get(() => panels.GetTop()));
            Assert.Equal("Exit", Ui.Get(() => MainForm.rightMenuItem.Text));

            // On the home panel, the first left item leaves the stack at one panel and the form
            // still visible.
            Ui.Get(() => { MainForm.leftMenuItem.MenuItems[0].PerformClick(); return 0; });
            Assert.Equal(1, Ui.Get(() => panels.Count()));
            Assert.True(Ui.Get(() => Ui.Form.Visible));
        }
    }
}
