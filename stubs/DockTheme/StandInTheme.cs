// Stand-in for the host's DockPanelSuite theme. DockPanelSuite 3.1.1 holds no public theme and its
// theme packages are not served, while a DockPanel left on its built-in default theme refuses to
// show contents. This plain theme takes the factories of a new DockPanel's default theme, so
// contents show; it sets no colours of its own.
using WeifenLuo.WinFormsUI.Docking;

namespace DockTheme
{
    public class StandInTheme : ThemeBase
    {
        public StandInTheme()
        {
            DockPanelExtender Defaults;
            using (var Panel = new DockPanel())
            {
                Defaults = Panel.Theme.Extender;
            }
            Extender.DockPaneFactory = Defaults.DockPaneFactory;
            Extender.DockPaneSplitterControlFactory = Defaults.DockPaneSplitterControlFactory;
            Extender.WindowSplitterControlFactory = Defaults.WindowSplitterControlFactory;
            Extender.FloatWindowFactory = Defaults.FloatWindowFactory;
            Extender.DockWindowFactory = Defaults.DockWindowFactory;
            Extender.DockPaneCaptionFactory = Defaults.DockPaneCaptionFactory;
            Extender.DockPaneStripFactory = Defaults.DockPaneStripFactory;
            Extender.AutoHideStripFactory = Defaults.AutoHideStripFactory;
            Extender.AutoHideWindowFactory = Defaults.AutoHideWindowFactory;
            Extender.PaneIndicatorFactory = Defaults.PaneIndicatorFactory;
            Extender.PanelIndicatorFactory = Defaults.PanelIndicatorFactory;
            Extender.DockOutlineFactory = Defaults.DockOutlineFactory;
            Extender.DockIndicatorFactory = Defaults.DockIndicatorFactory;
        }
    }
}
