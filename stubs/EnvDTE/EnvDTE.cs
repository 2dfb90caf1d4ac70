// Stand-in for Visual Studio's automation model (EnvDTE, EnvDTE80): Visual Studio is the host
// program and doesn't run here. It holds only the members that LateBoundDlg calls, and StandInDte,
// which plays the running Visual Studio: its Tools Options pages and its active text document.
using System;
using System.Collections;
using System.Collections.Generic;

namespace EnvDTE
{
    public interface Document
    {
        object Object(string ModelKind);
    }

    public interface TextDocument
    {
        TextSelection Selection { get; }
    }

    public interface TextSelection
    {
        string Text { get; set; }
    }

    public interface Properties : IEnumerable
    {
    }

    public interface Property
    {
        string Name { get; }
    }
}

namespace EnvDTE80
{
    using EnvDTE;

    public interface DTE2
    {
        Properties get_Properties(string Category, string PageName);

        Document ActiveDocument { get; }
    }

    /// <summary>
    /// Visual Studio with one open text document, whose selection starts at the caret.
    /// </summary>
    public class StandInDte : DTE2, Document, TextDocument, TextSelection
    {
        private readonly Dictionary<string, Page> _pages = new Dictionary<string, Page>(StringComparer.OrdinalIgnoreCase);
        private int _caret;
        private int _selectionLength;

        public StandInDte(string documentText)
        {
            this.DocumentText = documentText;
        }

        public string DocumentText { get; private set; }

        /// <summary>
        /// Null once CloseDocument has been called.
        /// </summary>
        public Document ActiveDocument
        {
            get { return this.DocumentText == null ? null : this; }
        }

        public TextSelection Selection
        {
            get { return this; }
        }

        /// <summary>
        /// Setting it replaces the selected text, or inserts at the caret when nothing is
        /// selected, and leaves the caret after the new text; null, as COM passes it, is empty.
        /// </summary>
        public string Text
        {
            get { return this.DocumentText.Substring(this._caret, this._selectionLength); }
            set
            {
                string text = value ?? string.Empty;
                this.DocumentText = this.DocumentText.Remove(this._caret, this._selectionLength).Insert(this._caret, text);
                this._caret += text.Length;
                this._selectionLength = 0;
            }
        }

        public void AddPage(string category, string pageName, params string[] propertyNames)
        {
            Page page = new Page();
            foreach (string name in propertyNames)
            {
                page.Add(new NamedProperty(name));
            }
            this._pages[category + "\\" + pageName] = page;
        }

        public void CloseDocument()
        {
            this.DocumentText = null;
        }

        public void Select(int start, int length)
        {
            this._caret = start;
            this._selectionLength = length;
        }

        /// <summary>
        /// Throws for a page that it doesn't hold, as Visual Studio does for a page that it can't load.
        /// </summary>
        public Properties get_Properties(string Category, string PageName)
        {
            Page page;
            if (!this._pages.TryGetValue(Category + "\\" + PageName, out page))
            {
                throw new ArgumentException("No Tools Options page " + Category + ", " + PageName);
            }
            return page;
        }

        public object Object(string ModelKind)
        {
            return ModelKind == "TextDocument" ? this : null;
        }

        private class Page : List<Property>, Properties
        {
        }

        private class NamedProperty : Property
        {
            public NamedProperty(string name)
            {
                this.Name = name;
            }

            public string Name { get; private set; }
        }
    }
}
