// Example host: joins the library's parts as a host program does, and no more.
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DockTheme;
using ScintillaNET;
using WeifenLuo.WinFormsUI.Docking;
using ZENVAREL.Editor;
using ZENVAREL.Editor.Menu;
using ZENVAREL.Editor.Persistence;

namespace ZENVAREL.Example
{
    /// <summary>
    /// A dock window that wraps one control, filling it, and uses its id as both caption and
    /// persist string.
    /// </summary>
    internal class ToolWindow : DockContent
    {
        public ToolWindow(string strId, Control Content)
        {
            m_strId = strId;
            Text = strId;
            Content.Dock = DockStyle.Fill;
            Controls.Add(Content);
        }

        /// <summary>
        /// DockPanelSuite writes this string into the saved layout, and the persistor maps it back
        /// to the factory registered under the same id, so it must equal the Register key.
        /// </summary>
        protected override string GetPersistString() { return m_strId; }

        private readonly string m_strId;
    }

    internal static class Program
    {
        /// <summary>
        /// A fixed command set; the four commands below take ids 1 to 4 within it.
        /// </summary>
        private static readonly Guid CommandSet = new Guid("6f1f5f1e-3a51-4c1e-9a43-5b0c0a6f0e21");

        [STAThread]
        private static void Main(string[] args)
        {
            // Runs first, so the Scintilla module path is set by process bitness before the Code
            // factory builds any viewer.
            CodeEditorTools.FixScintillaBug();
            // The first argument, if given, overrides the default of layout.xml beside the
            // executable.
            string strLayoutFile = args.Length > 0 ? args[0]
                : Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "layout.xml");

            var MainForm = new Form { Text = "ZENVAREL example", Width = 900, Height = 600 };
            var Docker = new DockPanel { Dock = DockStyle.Fill, Theme = new StandInTheme() };
            var Tools = new ToolStrip();
            var Menu = new MenuStrip();
            // WinForms docks controls from the back of the z-order forward, so the Fill panel
            // added first is laid out last and takes only the space left under the menu and
            // toolbar.
            MainForm.Controls.AddRange(new Control[] { Docker, Tools, Menu });
            MainForm.MainMenuStrip = Menu;

            var Persistor = new EditorLayoutPersistor(strLayoutFile, Docker);
            // Each id gets a factory and the dock state used when no layout file exists.
            Persistor.Register("Code", () =>
            {
                var Viewer = new Scintilla();
                CodeEditorTools.ConfigureCodeViewer(Viewer);
                return new ToolWindow("Code", Viewer);
            }, DockState.Document);
            Persistor.Register("Explorer", () => new ToolWindow("Explorer", new TreeView()), DockState.DockLeft);
            Persistor.Register("Output", () => new ToolWindow("Output", new TextBox { Multiline = true }), DockState.DockBottom);
            // Chooses the window activated after the default layout is shown.
            Persistor.SetFocus("Code");

            var Services = new ServiceContainer();
            var MenuService = new MenuCommandService(Services);
            Services.AddService(typeof(IMenuCommandService), MenuService);
            var UIService = new MenuCommandUIService(Services);
            // Forwards command list changes so the UI service can refresh its bound items.
            MenuService.MenuCommandsChanged += (s, e) => UIService.MenuCommandsChanged(e);

            var ViewMenu = new ToolStripMenuItem("View");
            Menu.Items.Add(ViewMenu);
            // Counts command ids: Code is 1, Explorer 2, Output 3 and Toolbar 4.
            int iCommand = 0;
            foreach (string strId in new[] { "Code", "Explorer", "Output" })
            {
                // Each pass gets its own strId, so each lambda shows its own window.
                var ShowCommand = new MenuCommand((s, e) => Persistor.Show(strId), new CommandID(CommandSet, ++iCommand));
                MenuService.AddCommand(ShowCommand);
                var Item = new ToolStripMenuItem(strId);
                ViewMenu.DropDownItems.Add(Item);
                // The menu item and the button share one CommandID, so both follow that command's
                // state, and a click on either runs it through the UI service.
                UIService.Add(Item, ShowCommand.CommandID);
                Item.Click += (s, e) => UIService.ExecuteAssociatedCommand(s);
                var Button = new ToolStripButton(strId);
                Tools.Items.Add(Button);
                UIService.Add(Button, ShowCommand.CommandID);
                Button.Click += (s, e) => UIService.ExecuteAssociatedCommand(s);
            }

            // The sender is the command itself, whose Checked starts true to match the visible
            // toolbar; each run flips it and the toolbar's visibility.
            var ToolbarCommand = new MenuCommand((s, e) =>
            {
                var Command = (MenuCommand)s;
                Command.Checked = !Command.Checked;
                Tools.Visible = Command.Checked;
                // Mono's MenuCommandService raises no MenuCommandsChanged for a changed command.
                UIService.UpdateUIItems();
            }, new CommandID(CommandSet, ++iCommand)) { Checked = true };
            MenuService.AddCommand(ToolbarCommand);
            var ToolbarItem = new ToolStripMenuItem("Toolbar");
            ViewMenu.DropDownItems.Add(ToolbarItem);
            UIService.Add(ToolbarItem, ToolbarCommand.CommandID);
            ToolbarItem.Click += (s, e) => UIService.ExecuteAssociatedCommand(s);

            // Loading waits for Load, so it runs after every Register call and once the form is
            // about to show.
            MainForm.Load += (s, e) =>
            {
                Persistor.LoadLayout();
                // Mono ignores the empty clip region of DockPanelSuite's auto-hide strip, so the
                // strip would cover every docked window.
                Docker.Controls.OfType<AutoHideStripBase>().Single().Visible = false;
            };
            // Saved on FormClosing, while the docked contents still exist.
            MainForm.FormClosing += (s, e) => Persistor.SaveLayout();
            Application.Run(MainForm);
        }
    }
}
