/*
 * Drives EditorLayoutPersistor against a real DockPanel in a shown form, with a new temporary
 * folder for each test's layout file. NewPersistor registers four ids: a and b on the left, c as a
 * document, and d with DockState.Unknown, which stays closed in the default layout. The tests
 * cover the default layout when no file exists, a save and reload round trip, and Show.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DockTheme;
using NUnit.Framework;
using WeifenLuo.WinFormsUI.Docking;
using ZENVAREL.Editor.Persistence;

namespace ZENVAREL.Tests
{
    public class EditorLayoutPersistorTests
    {
        /// <summary>
        /// Its persist string is the id, which is how Layout and Find identify contents.
        /// </summary>
        private class ToolWindow : DockContent
        {
            private readonly string m_strId;
            public ToolWindow(string strId) { m_strId = strId; }
            protected override string GetPersistString() { return m_strId; }
        }

        private string m_strFolder;
        private Form m_Form;

        [SetUp]
        public void CreateFolder()
        {
            // A GUID-named folder keeps layout files of different tests apart; TearDown deletes it
            // with its contents.
            m_strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(m_strFolder);
        }

        [TearDown]
        public void CleanUp()
        {
            m_Form?.Dispose();
            Directory.Delete(m_strFolder, true);
        }

        /// <summary>
        /// Disposes any earlier form so only one panel is live, and shows the new form before
        /// contents are docked into it.
        /// </summary>
        private DockPanel NewPanel()
        {
            m_Form?.Dispose();
            var Panel = new DockPanel { Dock = DockStyle.Fill, Theme = new StandInTheme() };
            m_Form = new Form();
            m_Form.Controls.Add(Panel);
            m_Form.Show();
            return Panel;
        }

        private static EditorLayoutPersistor NewPersistor(string strPath, DockPanel Panel)
        {
            var Persistor = new EditorLayoutPersistor(strPath, Panel);
            Persistor.Register("a", () => new ToolWindow("a"), DockState.DockLeft);
            Persistor.Register("b", () => new ToolWindow("b"), DockState.DockLeft);
            Persistor.Register("c", () => new ToolWindow("c"), DockState.Document);
            // Unknown keeps d out of the default layout; Show still opens it, as a document.
            Persistor.Register("d", () => new ToolWindow("d"), DockState.Unknown);
            Persistor.SetFocus("a");
            return Persistor;
        }

        private static string[] Layout(DockPanel Panel)
        {
            // Pairs each persist string with its state, such as "b:DockRight", and sorts them so
            // the order of Contents does not matter.
            return Panel.Contents.Select(x => x.DockHandler.GetPersistStringCallback() + ":" + x.DockHandler.DockState).OrderBy(x => x).ToArray();
        }

        private static DockContent Find(DockPanel Panel, string strId)
        {
            // Single also fails when the id is absent or appears twice.
            return (DockContent)Panel.Contents.Single(x => x.DockHandler.GetPersistStringCallback() == strId);
        }

        /// <summary>
        /// The second case points into a folder that does not exist, which must still fall back to
        /// the defaults.
        /// </summary>
        [TestCase("layout.xml")]
        [TestCase("missing/layout.xml")]
        public void LoadLayout_WithoutALayoutFile_ShowsTheDefaultWindowsAndFocusesOne(string strFile)
        {
            DockPanel Panel = NewPanel();
            // This window is absent from the expected layout, so loading the defaults closes
            // contents already open.
            new ToolWindow("open").Show(Panel, DockState.Document);

            NewPersistor(Path.Combine(m_strFolder, strFile), Panel).LoadLayout();

            Assert.That(Layout(Panel), Is.EqualTo(new[] { "a:DockLeft", "b:DockLeft", "c:Document" }));
            DockContent dcFocus = Find(Panel, "a");
            Assert.That(dcFocus.Pane.ActiveContent, Is.SameAs(dcFocus));
        }

        [Test]
        public void SaveLayout_ThenLoadLayout_RestoresTheRegisteredWindows()
        {
            string strPath = Path.Combine(m_strFolder, "layout.xml");
            DockPanel Panel = NewPanel();
            NewPersistor(strPath, Panel).LoadLayout();
            // Moving b makes the restored layout come from the file, not the defaults; the
            // unregistered window has no factory, so it is not restored.
            Find(Panel, "b").DockState = DockState.DockRight;
            new ToolWindow("unregistered").Show(Panel, DockState.DockBottom);
            // A fresh persistor over the same path shows that the layout lives in the file.
            NewPersistor(strPath, Panel).SaveLayout();

            DockPanel Restored = NewPanel();
            NewPersistor(strPath, Restored).LoadLayout();

            Assert.That(Layout(Restored), Is.EqualTo(new[] { "a:DockLeft", "b:DockRight", "c:Document" }));
        }

        [Test]
        public void Show_ActivatesReshowsOrCreatesTheWindowAndRefusesUnknownIds()
        {
            DockPanel Panel = NewPanel();
            EditorLayoutPersistor Persistor = NewPersistor(Path.Combine(m_strFolder, "layout.xml"), Panel);
            Persistor.LoadLayout();
            DockContent dcA = Find(Panel, "a");
            // Activating b leaves a inactive in their shared left pane, so Show("a") has something
            // to change.
            Find(Panel, "b").Activate();
            Find(Panel, "c").Hide();

            // a is open and is activated, c is hidden and is shown again, and d was never made and
            // is created as a document.
            Persistor.Show("a");
            Persistor.Show("c");
            Persistor.Show("d");

            Assert.That(dcA.Pane.ActiveContent, Is.SameAs(dcA));
            Assert.That(Layout(Panel), Is.EqualTo(new[] { "a:DockLeft", "b:DockLeft", "c:Document", "d:Document" }));
            Assert.Throws<ArgumentException>(() => Persistor.Show("nobody"));
        }
    }
}
