/*
 * Checks both CodeEditorTools helpers against the Scintilla control: the module path chosen by
 * FixScintillaBug, and the read-only, unwrapped C# setup made by ConfigureCodeViewer. The second
 * test marks Default red first, so it can tell whether StyleResetDefault ran before StyleClearAll
 * copied Default into every style.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;
using ScintillaNET;
using ZENVAREL.Editor;

namespace ZENVAREL.Tests
{
    public class CodeEditorToolsTests
    {
        [Test]
        public void FixScintillaBug_PointsAtTheSciLexerOfTheProcessBitness()
        {
            CodeEditorTools.FixScintillaBug();

            // For a 64-bit process this is the executable's folder, then x64, then SciLexer.dll.
            string strExpected = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath),
                Environment.Is64BitProcess ? "x64" : "x86", "SciLexer.dll");
            Assert.That(Scintilla.ModulePath, Is.EqualTo(strExpected));
        }

        [Test]
        public void ConfigureCodeViewer_MakesAReadOnlyCSharpViewerWhoseLexerColoursSurviveStyleClearAll()
        {
            var TextArea = new Scintilla();
            TextArea.Styles[Style.Default].BackColor = Color.Red;

            CodeEditorTools.ConfigureCodeViewer(TextArea);

            Assert.That(TextArea.ReadOnly, Is.True);
            Assert.That(TextArea.IndentationGuides, Is.EqualTo(IndentView.None));
            Assert.That(TextArea.WrapMode, Is.EqualTo(WrapMode.None));
            foreach (Style style in TextArea.Styles)
            {
                // All 256 styles share Consolas 10 only if the font went onto Default before
                // StyleClearAll copied it.
                Assert.That((style.Font, style.Size), Is.EqualTo(("Consolas", 10)));
            }
            // StyleResetDefault dropped the red before StyleClearAll copied Default everywhere.
            Assert.That(TextArea.Styles[Style.Cpp.String].BackColor, Is.EqualTo(Color.White));
            // These colours survive only if the lexer styles are set after StyleClearAll.
            Assert.That(TextArea.Styles[Style.Cpp.String].ForeColor, Is.EqualTo(Color.Brown));
            Assert.That(TextArea.Styles[Style.Cpp.Comment].ForeColor, Is.EqualTo(Color.DarkGreen));
            Assert.That(TextArea.Styles[Style.Cpp.Identifier].ForeColor, Is.EqualTo(Color.DarkBlue));
            Assert.That(TextArea.Lexer, Is.EqualTo(Lexer.Cpp));
            // KeywordSets is internal and reachable here through InternalsVisibleTo; set 0 holds
            // keywords and set 1 type names.
            StringAssert.Contains("namespace", TextArea.KeywordSets[0]);
            StringAssert.Contains("string", TextArea.KeywordSets[1]);
        }
    }
}
