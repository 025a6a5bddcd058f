/*
 * Saves and restores the docking layout of a DockPanel to an XML file, recreating windows from
 * factories registered under string ids. Each id must equal the persist string its created content
 * reports, because loading matches saved windows by that string and Show finds open windows by it.
 * If the file or its directory is missing, LoadLayout builds a default layout from the registered
 * dock states instead. SetFocus must be called before LoadLayout to choose which window that
 * default layout activates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WeifenLuo.WinFormsUI.Docking;

namespace ZENVAREL.Editor.Persistence
{
    public class EditorLayoutPersistor
    {
        public EditorLayoutPersistor(string strLayoutFilePath, DockPanel Docker)
        {
            if (string.IsNullOrWhiteSpace(strLayoutFilePath))
            {
                throw new ArgumentException("'strLayoutFilePath' cannot be null or whitespace", "strLayoutFilePath");
            }

            m_strLayoutFilePath = strLayoutFilePath;
            m_EditorDocker = Docker ?? throw new ArgumentNullException("Docker");
        }

        /// <summary>
        /// Ids are not checked for duplicates: lookups by id use the first registration, while the
        /// default layout creates every entry. DockState.Unknown keeps a window out of the default
        /// layout.
        /// </summary>
        public void Register(string strId, Func<DockContent> fnCreator, DockState dsDefault)
        {
            m_ContentCreators.Add((strId, fnCreator, dsDefault));
        }

        public void SaveLayout()
        {
            m_EditorDocker.SaveAsXml(m_strLayoutFilePath);
        }

        public void LoadLayout()
        {
            // Only a missing file or directory is caught; any other error from LoadFromXml reaches
            // the caller.
            try
            {
                // get there when persisted layout exists
                m_EditorDocker.LoadFromXml(m_strLayoutFilePath, RecreatePersistedWindow);
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
            {
                // no persisted layout found - create default windows
                CloseAll();

                // Windows are created and shown in registration order, and the focus window is
                // activated only after all of them are shown.
                DockContent dcToFocus = null;
                foreach ((string strId, Func<DockContent> fnCreator, DockState dsDefault) in m_ContentCreators)
                {
                    if (dsDefault == DockState.Unknown)
                    {
                        continue;
                    }

                    DockContent dcNewContent = fnCreator();
                    dcNewContent.Show(m_EditorDocker, dsDefault);
                    if (string.Equals(strId, m_strFocusId))
                    {
                        dcToFocus = dcNewContent;
                    }
                }
                dcToFocus?.Activate();
            }
        }

        /// <summary>
        /// An open window is shown again if hidden, or activated otherwise. A matching content that
        /// is not a DockContent is left as it is. A closed window is created from its factory, and
        /// an unregistered id throws ArgumentException.
        /// </summary>
        public void Show(string strId)
        {
            IDockContent Content = m_EditorDocker.Contents.FirstOrDefault(x=>string.Equals(strId, x.DockHandler.GetPersistStringCallback()));
            if(Content != null)
            {
                if(Content is DockContent dcContent)
                {
                    if(dcContent.IsHidden)
                    {
                        dcContent.Show();
                    }
                    else
                    {
                        dcContent.Activate();
                    }
                }
                return;
            }

            // Window doesn't currently exist 
            var Plugin = m_ContentCreators.FirstOrDefault(x => x.Id == strId);
            // An unmatched FirstOrDefault yields the default tuple, with a null id and a null
            // creator, which this comparison detects.
            if (!Plugin.Equals(default((string, Func<DockContent>, DockState))))
            {
                if (Plugin.Default == DockState.Unknown)
                {
                    // Left out of the default layout: the content picks its own default show state.
                    Plugin.CreatePane.Invoke().Show(m_EditorDocker);
                }
                else
                {
                    Plugin.CreatePane.Invoke().Show(m_EditorDocker, Plugin.Default);
                }
            }
            else
            {
                // failed
                throw new ArgumentException("Unknown tool window: " + strId, "strId");
            }
        }

        /// <summary>
        /// Takes the count first and always closes index 0. This relies on each close removing that
        /// content from Contents, so the next one moves to the front.
        /// </summary>
        private void CloseAll()
        {
            // Close all windows
            int iDocksCount = m_EditorDocker.Contents.Count;
            while (iDocksCount-- > 0)
            {
                m_EditorDocker.Contents[0].DockHandler.Close();
            }
        }

        private IDockContent RecreatePersistedWindow(string strPersistString)
        {
            // Enumerate all managed tool windows for creation
            var creator = m_ContentCreators.FirstOrDefault(x => x.Id == strPersistString);
            if (!creator.Equals(default((string, Func<DockContent>, DockState))))
            {
                // The new window is returned unshown, and LoadFromXml places it according to the
                // saved layout.
                return creator.CreatePane();
            }
            // don't recognize persist string - tell to ignore this window
            return null;
        }

        public void SetFocus(string strId)
        {
            m_strFocusId = strId;
        }

        private string m_strLayoutFilePath;
        private List<(string Id, Func<DockContent> CreatePane, DockState Default)> m_ContentCreators = new List<(string, Func<DockContent>, DockState)>();
        private DockPanel m_EditorDocker;
        private string m_strFocusId;
    }
}
