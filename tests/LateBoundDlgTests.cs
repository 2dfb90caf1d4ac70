/*
 * Exercises LateBoundDlg end to end. The constructor writes registry keys that describe two
 * packages and two automation-property pages, gives the StandInDte one Tools Options page and a
 * selection, and shows the dialog modelessly. Each test then finds controls by name, sets the
 * tree's selected node and clicks buttons with PerformClick. It checks node texts and tags, the
 * clipboard and the document text.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using EnvDTE80;
using Microsoft.Win32;
using Xunit;

namespace ExtBrowser
{
    /// <summary>
    /// Runs with MONO_REGISTRY_PATH at a fresh folder (see README), where each test writes the keys
    /// it reads. Names are lower case, as Mono's registry gives them back.
    /// </summary>
    public class LateBoundDlgTests : IDisposable
    {
        /// <summary>
        /// The category and page come lower case from registry key names, while TabSize keeps the
        /// case that was given to AddPage.
        /// </summary>
        private const string TabSizeCode = "DTE.Properties(\"texteditor\", \"csharp\").Item(\"TabSize\")";
        /// <summary>
        /// Select(4, 3) covers "old" (index 4, length 3), so replacing the selection gives "x = " +
        /// snippet + ";".
        /// </summary>
        private readonly StandInDte _dte = new StandInDte("x = old;");
        private readonly LateBoundDlg _dialog;

        public LateBoundDlgTests()
        {
            const string vs = "SOFTWARE\\Microsoft\\VisualStudio\\8.0\\";
            // The Automation value data become node descriptions, and the empty data of
            // NoDescObject is expected to show as "<No Description Available>".
            RegistryKey package = Registry.LocalMachine.CreateSubKey(vs + "Packages\\{0c1d2e3f-0000-4000-8000-000000000001}");
            package.CreateSubKey("Automation").SetValue("TestObject", "Test object");
            package.CreateSubKey("Automation").SetValue("NoDescObject", "");
            package.CreateSubKey("AutomationEvents").SetValue("TestEvents", "Test events");
            // The second package has no Automation subkeys, and the object root is asserted to
            // hold only the first package's two objects.
            Registry.LocalMachine.CreateSubKey(vs + "Packages\\{0c1d2e3f-0000-4000-8000-000000000002}");
            Registry.LocalMachine.CreateSubKey(vs + "AutomationProperties\\texteditor\\csharp");
            // This page has a registry key but no AddPage call, so get_Properties throws for it,
            // and the test expects a tagged node with no children.
            Registry.LocalMachine.CreateSubKey(vs + "AutomationProperties\\texteditor\\missing");

            this._dte.AddPage("TextEditor", "CSharp", "TabSize", "IndentSize");
            this._dte.Select(4, 3);
            this._dialog = new LateBoundDlg(this._dte);
            // Show rather than ShowDialog lets the constructor return, so the tests can drive the
            // form.
            this._dialog.Show();
        }

        public void Dispose()
        {
            this._dialog.Dispose();
        }

        [Fact]
        public void BrowseShowsObjectsEventsAndOptionsPagesWithTheirSnippets()
        {
            TreeNodeCollection roots = this.Tree.Nodes;
            Assert.Equal(new[] { "DTE Late-Bound Objects", "DTE Late-Bound Events", "Tools options properties" },
                         roots.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(2, roots[0].Nodes.Count);
            // Each snippet is stored in the node's Tag, and the copy buttons read it from there.
            Assert.Equal("DTE.GetObject(\"TestObject\")", Child(roots[0], "TestObject - Test object").Tag);
            Assert.Equal("DTE.GetObject(\"NoDescObject\")", Child(roots[0], "NoDescObject - <No Description Available>").Tag);
            Assert.Equal("DTE.Events.GetObject(\"TestEvents\")", Child(roots[1], "TestEvents - Test events").Tag);

            TreeNode category = Child(roots[2], "texteditor");
            // A category node has no Tag, so copy buttons treat it as having no snippet.
            Assert.Null(category.Tag);
            TreeNode page = Child(category, "csharp");
            Assert.Equal("DTE.Properties(\"texteditor\", \"csharp\")", page.Tag);
            Assert.Equal(new[] { "TabSize", "IndentSize" }, page.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(TabSizeCode, Child(page, "TabSize").Tag);

            TreeNode missing = Child(category, "missing");
            Assert.Equal("DTE.Properties(\"texteditor\", \"missing\")", missing.Tag);
            Assert.Empty(missing.Nodes);
        }

        [Fact]
        public void CopyCodeToClipboardCopiesTheSnippetAndNothingForANodeWithout()
        {
            // Seeding the clipboard shows that a null selection and a Tag-less node both copy
            // nothing.
            Clipboard.SetText("before");
            this.Tree.SelectedNode = null;
            this.Click("copyClipboardButton");
            this.Tree.SelectedNode = Child(this.Tree.Nodes[2], "texteditor");
            this.Click("copyClipboardButton");
            Assert.Equal("before", Clipboard.GetText());

            this.SelectTabSize();
            this.Click("copyClipboardButton");
            Assert.Equal(TabSizeCode, Clipboard.GetText());
        }

        [Fact]
        public void CopyCodeToActiveDocumentReplacesTheSelectionAndLeavesItForNoSnippetOrNoDocument()
        {
            this.Tree.SelectedNode = null;
            this.Click("copyActiveDocButton");
            this.Tree.SelectedNode = Child(this.Tree.Nodes[2], "texteditor");
            this.Click("copyActiveDocButton");
            Assert.Equal("x = old;", this._dte.DocumentText);

            this.SelectTabSize();
            this.Click("copyActiveDocButton");
            Assert.Equal("x = " + TabSizeCode + ";", this._dte.DocumentText);

            this._dte.CloseDocument();
            // After CloseDocument, ActiveDocument is null, and the test passes as long as this
            // click doesn't throw.
            this.Click("copyActiveDocButton");
        }

        [Fact]
        public void CloseButtonClosesTheShownDialog()
        {
            this.Click("closeButton");
            // Closing a modeless form disposes it.
            Assert.True(this._dialog.IsDisposed);
        }

        private TreeView Tree
        {
            // The string indexer matches the control's Name among the dialog's direct children.
            get { return (TreeView) this._dialog.Controls["treeView1"]; }
        }

        private static TreeNode Child(TreeNode parent, string text)
        {
            // Single throws when no node or more than one node has this text, which fails the
            // test.
            return parent.Nodes.Cast<TreeNode>().Single(n => n.Text == text);
        }

        private void SelectTabSize()
        {
            this.Tree.SelectedNode = Child(Child(Child(this.Tree.Nodes[2], "texteditor"), "csharp"), "TabSize");
        }

        private void Click(string buttonName)
        {
            ((Button) this._dialog.Controls[buttonName]).PerformClick();
        }
    }
}
