// Stand-in for the ScintillaNET editor control, which is not served here and wraps a native
// Windows DLL. It is a plain Control holding only the members ZENVAREL's CodeEditorTools calls,
// with Scintilla's own numbers for the styles, lexer and enums. It draws no text.
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("ZENVAREL.Tests")]

namespace ScintillaNET
{
    public class Scintilla : Control
    {
        /// <summary>Kept until the native module would be loaded.</summary>
        internal static string ModulePath { get; private set; }

        public static void SetModulePath(string modulePath)
        {
            ModulePath = modulePath;
        }

        public Scintilla()
        {
            for (int i = 0; i < Styles.Length; i++)
            {
                Styles[i] = new Style();
            }
        }

        public IndentView IndentationGuides { get; set; }
        public WrapMode WrapMode { get; set; }
        public WrapIndentMode WrapIndentMode { get; set; }
        public WrapVisualFlagLocation WrapVisualFlagLocation { get; set; }
        public WrapVisualFlags WrapVisualFlags { get; set; }
        public bool ReadOnly { get; set; }
        public Lexer Lexer { get; set; }
        public Style[] Styles { get; } = new Style[256];
        internal string[] KeywordSets { get; } = new string[9];

        /// <summary>Sets the Default style back to its initial values.</summary>
        public void StyleResetDefault()
        {
            Styles[Style.Default] = new Style();
        }

        /// <summary>Copies the Default style into every other style.</summary>
        public void StyleClearAll()
        {
            for (int i = 0; i < Styles.Length; i++)
            {
                if (i != Style.Default)
                {
                    Styles[i] = Styles[Style.Default].Copy();
                }
            }
        }

        public void SetKeywords(int set, string keywords)
        {
            KeywordSets[set] = keywords;
        }
    }

    public class Style
    {
        public const int Default = 32;

        public static class Cpp
        {
            public const int Default = 0;
            public const int Comment = 1;
            public const int CommentLine = 2;
            public const int String = 6;
            public const int Preprocessor = 9;
            public const int Identifier = 11;
        }

        public string Font { get; set; } = "Verdana";
        public int Size { get; set; } = 8;
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.White;

        internal Style Copy()
        {
            return (Style)MemberwiseClone();
        }
    }

    public enum Lexer { Cpp = 3 }

    public enum IndentView { None = 0 }

    public enum WrapMode { None = 0, Whitespace = 3 }

    public enum WrapIndentMode { Fixed = 0 }

    public enum WrapVisualFlagLocation { EndByText = 1 }

    [Flags]
    public enum WrapVisualFlags { End = 1 }
}
