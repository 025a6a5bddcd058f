/*
 * Sets up ScintillaNET for the editor. One method points the library at the native SciLexer.dll
 * that matches the process bitness. The others turn a Scintilla control into a read-only viewer
 * with C# colouring. ConfigureCodeViewer sets the view options and then calls InitSyntaxColouring,
 * whose style steps must run in the order shown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NLog;
using ScintillaNET;

namespace ZENVAREL.Editor
{
    public static class CodeEditorTools
    {
        /// <summary>
        /// Builds exe-folder\x64\SciLexer.dll in a 64-bit process and exe-folder\x86\SciLexer.dll
        /// otherwise. Any exception is logged through NLog and not rethrown, so callers never see a
        /// failure from this method.
        /// </summary>
        public static void FixScintillaBug()
        {
            try
            {
                string strAppDirectory = Path.GetDirectoryName(Application.ExecutablePath);
                string strBitnessAssyDir;
                if (Environment.Is64BitProcess)
                {
                    strBitnessAssyDir = Path.Combine(strAppDirectory, "x64");
                }
                else
                {
                    strBitnessAssyDir = Path.Combine(strAppDirectory, "x86");
                }
                string strSciLexerPath = Path.Combine(strBitnessAssyDir, "SciLexer.dll");
                // ScintillaNET loads the native module when the first Scintilla control is
                // created, so this path only takes effect if it is set before then.
                Scintilla.SetModulePath(strSciLexerPath);
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error(ex, "Failed to set Scintilla module path");
            }
        }

        public static void ConfigureCodeViewer(Scintilla TextArea)
        {
            TextArea.IndentationGuides = IndentView.None;
            TextArea.WrapMode = WrapMode.Whitespace;
            TextArea.WrapIndentMode = WrapIndentMode.Fixed;
            TextArea.WrapVisualFlagLocation = WrapVisualFlagLocation.EndByText;
            TextArea.WrapVisualFlags = WrapVisualFlags.End;
            TextArea.ReadOnly = true;
            // This later assignment replaces the Whitespace mode set above, so lines do not wrap.
            // The indent and flag settings only show if wrapping is switched on again.
            TextArea.WrapMode = WrapMode.None;

            InitSyntaxColouring(TextArea);
        }

        private static void InitSyntaxColouring(Scintilla TextArea)
        {
            // Configure the default style
            TextArea.StyleResetDefault();
            TextArea.Styles[ScintillaNET.Style.Default].Font = "Consolas";
            TextArea.Styles[ScintillaNET.Style.Default].Size = 10;
            // StyleClearAll copies the Default style (Consolas 10) into every style. It must come
            // after the font settings and before the colours below, which it would otherwise wipe.
            TextArea.StyleClearAll();

            // Configure the CPP (C#) lexer styles
            TextArea.Styles[ScintillaNET.Style.Cpp.Default].ForeColor = System.Drawing.Color.Black;
            TextArea.Styles[ScintillaNET.Style.Cpp.Default].BackColor = System.Drawing.Color.White;
            TextArea.Styles[ScintillaNET.Style.Cpp.String].ForeColor = System.Drawing.Color.Brown;
            TextArea.Styles[ScintillaNET.Style.Cpp.Comment].ForeColor = System.Drawing.Color.DarkGreen;
            TextArea.Styles[ScintillaNET.Style.Cpp.CommentLine].ForeColor = System.Drawing.Color.DarkGreen;
            TextArea.Styles[ScintillaNET.Style.Cpp.Preprocessor].ForeColor = System.Drawing.Color.Olive;
            // The Word and Word2 styles get no colour here, so both keyword groups set below keep
            // the Default look copied by StyleClearAll.
            TextArea.Styles[ScintillaNET.Style.Cpp.Identifier].ForeColor = System.Drawing.Color.DarkBlue;

            // Set the lexer
            TextArea.Lexer = ScintillaNET.Lexer.Cpp;

            // Keywords for the CPP lexer
            // Primary keyword group
            TextArea.SetKeywords(0, "abstract as base break case catch checked continue default delegate do else event explicit extern false finally fixed for foreach goto if implicit in interface internal is lock namespace new null object operator out override params private protected public readonly ref return sealed sizeof stackalloc switch this throw true try typeof unchecked unsafe using virtual while");

            // Secondary keyword group
            TextArea.SetKeywords(1, "bool byte char class const decimal double enum float int long sbyte short static string struct uint ulong ushort void");
        }
    }
}
