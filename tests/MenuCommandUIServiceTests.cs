/*
 * Tests MenuCommandUIService, which binds tool strip items to command ids and copies each
 * command's state onto them. SetUp wires the services in the same order the example host uses. The
 * tests cover state copying, the refresh deferred to idle, running a bound command, and disabling
 * whole strips.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using NUnit.Framework;
using ZENVAREL.Editor.Menu;

namespace ZENVAREL.Tests
{
    public class MenuCommandUIServiceTests
    {
        /// <summary>
        /// A new set each run; the tests use ids 1, 2, 3 and 99 in it.
        /// </summary>
        private static readonly Guid CommandSet = Guid.NewGuid();
        private ServiceContainer m_Services;
        private MenuCommandService m_MenuService;
        private MenuCommandUIService m_UIService;

        [SetUp]
        public void JoinAsAHostDoes()
        {
            m_Services = new ServiceContainer();
            m_MenuService = new MenuCommandService(m_Services);
            m_Services.AddService(typeof(IMenuCommandService), m_MenuService);
            m_UIService = new MenuCommandUIService(m_Services);
            // The idle test depends on this forwarding.
            m_MenuService.MenuCommandsChanged += (s, e) => m_UIService.MenuCommandsChanged(e);
        }

        [TearDown]
        public void Unsubscribe()
        {
            // Disposes the service after each test, because the idle test raises Application.Idle
            // for the whole process.
            m_UIService.Dispose();
        }

        private MenuCommand AddCommand(int iId, EventHandler Handler = null)
        {
            // A no-op handler lets commands be added without behaviour.
            var Command = new MenuCommand(Handler ?? delegate { }, new CommandID(CommandSet, iId));
            m_MenuService.AddCommand(Command);
            return Command;
        }

        [Test]
        public void UpdateUIItems_CopiesCommandStateAndLeavesUnfoundCommandsDisabledButVisible()
        {
            MenuCommand Command = AddCommand(1);
            Command.Checked = true;
            var tsbButton = new ToolStripButton();
            var tsmItem = new ToolStripMenuItem();
            var tsbSplit = new ToolStripSplitButton();
            // Id 99 is never added; the item starts checked to show that the update clears it.
            var tsbUnfound = new ToolStripButton { Checked = true };
            m_UIService.Add(tsbButton, Command.CommandID);
            m_UIService.Add(tsmItem, Command.CommandID);
            m_UIService.Add(tsbSplit, Command.CommandID);
            m_UIService.Add(tsbUnfound, new CommandID(CommandSet, 99));

            m_UIService.UpdateUIItems();
            Assert.That(tsbButton.Checked && tsmItem.Checked && tsbButton.Enabled && tsbSplit.Enabled, Is.True);
            // An item whose command is not found is unchecked and disabled but kept Available.
            Assert.That((tsbUnfound.Checked, tsbUnfound.Enabled, tsbUnfound.Available), Is.EqualTo((false, false, true)));

            Command.Checked = false;
            Command.Enabled = false;
            // Visible maps to Available, so items lose it as well.
            Command.Visible = false;
            m_UIService.UpdateUIItems();
            Assert.That(tsbButton.Checked || tsmItem.Checked || tsmItem.Enabled || tsbSplit.Enabled, Is.False);
            Assert.That(tsbButton.Available || tsmItem.Available || tsbSplit.Available, Is.False);
        }

        /// <summary>
        /// Counts refreshes through the Checked setter, which each update calls once; Is returning
        /// false means it never matches a sender.
        /// </summary>
        private class CountingItem : IUIItem
        {
            public int Updates;
            public bool Is(object oTest) { return false; }
            public bool Enabled { get; set; }
            public bool Checked { get { return false; } set { Updates++; } }
            public bool Visible { get; set; }
            public string Text { get; set; }
        }

        [Test]
        public void MenuCommandsChanged_RefreshesOnceOnTheNextIdle()
        {
            var Item = new CountingItem();
            m_UIService.Add(Item, AddCommand(1).CommandID);
            // AddCommand has already raised a change, so the first idle refreshes once and the
            // second finds nothing pending.
            Application.RaiseIdle(EventArgs.Empty);
            Application.RaiseIdle(EventArgs.Empty);
            Assert.That(Item.Updates, Is.EqualTo(1));

            // Two changes before an idle merge into one refresh: Updates stays 1 and then becomes
            // 2, and Enabled comes from the command.
            AddCommand(2);
            AddCommand(3);
            Assert.That(Item.Updates, Is.EqualTo(1));
            Application.RaiseIdle(EventArgs.Empty);
            Application.RaiseIdle(EventArgs.Empty);
            Assert.That((Item.Updates, Item.Enabled), Is.EqualTo((2, true)));
        }

        [Test]
        public void ExecuteAssociatedCommand_InvokesTheBoundCommandAndIgnoresUnmappedSenders()
        {
            int iInvoked = 0;
            var tsmItem = new ToolStripMenuItem();
            m_UIService.Add(tsmItem, AddCommand(1, delegate { iInvoked++; }).CommandID);

            m_UIService.ExecuteAssociatedCommand(tsmItem);
            // An item with no binding is ignored without throwing, so the count stays 1.
            m_UIService.ExecuteAssociatedCommand(new ToolStripMenuItem());

            Assert.That(iInvoked, Is.EqualTo(1));
        }

        [Test]
        public void Disable_DisablesLeavesAndButtonsOnly()
        {
            var tsmLeaf = new ToolStripMenuItem();
            // Builds File, then Parent, then Leaf, with a separator under File.
            var tsmParent = new ToolStripMenuItem("Parent", null, tsmLeaf);
            var tsmSeparator = new ToolStripSeparator();
            var tsmFile = new ToolStripMenuItem("File", null, tsmParent, tsmSeparator);
            var Menu = new MenuStrip();
            Menu.Items.Add(tsmFile);
            var tsbButton = new ToolStripButton();
            var tsbSplit = new ToolStripSplitButton();
            var tsSeparator = new ToolStripSeparator();
            var Tools = new ToolStrip(tsbButton, tsbSplit, tsSeparator);

            m_UIService.Disable(Menu);
            m_UIService.Disable(Tools);

            // Only leaf menu items and buttons are disabled, a split button counting as a button;
            // parents and separators stay enabled.
            Assert.That(tsmLeaf.Enabled || tsbButton.Enabled || tsbSplit.Enabled, Is.False);
            Assert.That(tsmParent.Enabled && tsmFile.Enabled && tsmSeparator.Enabled && tsSeparator.Enabled, Is.True);
        }
    }
}
