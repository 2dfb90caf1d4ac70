/*
 * Builds a dialog that lists Visual Studio automation items found in the registry and copies a
 * matching DTE code snippet for the selected item. The constructor that takes a DTE2 object reads
 * the Automation and AutomationEvents values of every package, then the tools-options categories
 * and pages, and fills three root nodes in the tree. For pages that DTE can resolve, it also adds
 * their properties. Each node that stands for a usable item stores its snippet string in Tag,
 * which the two copy buttons read to fill the clipboard or the active text document.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EnvDTE;
using EnvDTE80;
using Microsoft.Win32;

namespace ExtBrowser
{
    /// <summary>
    /// Modal dialog whose tree is built once at construction; nothing refreshes it later.
    /// </summary>
    public class LateBoundDlg : Form
    {
        /// <summary>
        /// Set only by the constructor that takes it; used to resolve property pages and to reach
        /// the active document.
        /// </summary>
        private EnvDTE80.DTE2 _applicationObject;
        private System.ComponentModel.IContainer components;
        private TreeView treeView1;
        private Button copyClipboardButton;
        private Button closeButton;
        private Button copyActiveDocButton;

        /// <summary>
        /// Creates the controls without reading the registry, so the tree stays empty.
        /// </summary>
        public LateBoundDlg()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills the tree in three passes (objects, events, tools-options properties) while the
        /// registry keys opened here stay open until each pass finishes.
        /// </summary>
        public LateBoundDlg(EnvDTE80.DTE2 applicationObject)
        {
            this.InitializeComponent();
            this._applicationObject = applicationObject;

            // Images are added under string keys so every node can look up its icon index by name
            // with IndexOfKey.
            ImageList imageList1 = new ImageList();
            imageList1.ImageSize = new Size(16, 16);
            imageList1.Images.Add("Event", Resource.Event);
            imageList1.Images.Add("Library", Resource.Library);
            imageList1.Images.Add("Method", Resource.Method);
            imageList1.Images.Add("Object", Resource.Object);
            imageList1.Images.Add("Property", Resource.Property);

            // Assigned before any node is added, because every Add call below reads its icon
            // indices from treeView1.ImageList.
            this.treeView1.ImageList = imageList1;

            // Add rootnode Library Objects
            TreeNode rootMethods = this.treeView1.Nodes.Add("", "DTE Late-Bound Objects",
                                                            this.treeView1.ImageList.Images.IndexOfKey("Library"),
                                                            this.treeView1.ImageList.Images.IndexOfKey("Library"));

            // Add Methods
            RegistryKey visualStudioKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\8.0");
            // Each subkey under Packages is one package; both the object pass and the event pass
            // iterate the same names.
            RegistryKey packagesKey = visualStudioKey.OpenSubKey("Packages");

            // Enumerated once and reused by the event loop, which is why packagesKey stays open
            // until both loops are done.
            string[] packageNames = packagesKey.GetSubKeyNames();
            foreach (string packageName in packageNames)
            {
                // Packages without an Automation subkey return null here and add no nodes.
                RegistryKey packageMethods = packagesKey.OpenSubKey(packageName + "\\Automation");
                if (packageMethods != null)
                {
                    string[] packageValues = packageMethods.GetValueNames();
                    foreach (string value in packageValues)
                    {
                        // The value name is the object name and its data is the description, e.g.
                        // value "Foo" with data "Bar" gives the node text "Foo - Bar" and the
                        // snippet DTE.GetObject("Foo").
                        string description = (string) packageMethods.GetValue(value);
                        string code = "DTE.GetObject(\"" + value + "\")";
                        TreeNode n;
                        if (string.IsNullOrEmpty(description))
                            n = rootMethods.Nodes.Add("", value + " - <No Description Available>",
                                                      this.treeView1.ImageList.Images.IndexOfKey("Method"),
                                                      this.treeView1.ImageList.Images.IndexOfKey("Method"));
                        else
                            n = rootMethods.Nodes.Add("", value + " - " + description,
                                                      this.treeView1.ImageList.Images.IndexOfKey("Method"),
                                                      this.treeView1.ImageList.Images.IndexOfKey("Method"));

                        // The snippet in Tag is the only thing the copy buttons use; the display
                        // text is never copied.
                        n.Tag = code;
                    }
                    packageMethods.Close();
                }
            }

            // Add rootnode Library Events
            TreeNode rootEvents = this.treeView1.Nodes.Add("", "DTE Late-Bound Events",
                                                           this.treeView1.ImageList.Images.IndexOfKey("Library"),
                                                           this.treeView1.ImageList.Images.IndexOfKey("Library"));

            // Add Events
            foreach (string packageName in packageNames)
            {
                // Same pattern as the object pass, but reading AutomationEvents and producing
                // DTE.Events.GetObject snippets.
                RegistryKey packageEvents = packagesKey.OpenSubKey(packageName + "\\AutomationEvents");
                if (packageEvents != null)
                {
                    string[] packageEventValues = packageEvents.GetValueNames();
                    foreach (string value in packageEventValues)
                    {
                        string description = (string) packageEvents.GetValue(value);
                        string code = "DTE.Events.GetObject(\"" + value + "\")";
                        TreeNode n;
                        if (string.IsNullOrEmpty(description))
                            n = rootEvents.Nodes.Add("", value + " - <No Description Available>",
                                                     this.treeView1.ImageList.Images.IndexOfKey("Event"),
                                                     this.treeView1.ImageList.Images.IndexOfKey("Event"));
                        else
                            n = rootEvents.Nodes.Add("", value + " - " + description,
                                                     this.treeView1.ImageList.Images.IndexOfKey("Event"),
                                                     this.treeView1.ImageList.Images.IndexOfKey("Event"));

                        n.Tag = code;
                    }
                    packageEvents.Close();
                }
            }
            // Closed only here, after both passes over packageNames have finished reading it.
            packagesKey.Close();

            // Add Tools Options Properties
            TreeNode rootObjects = this.treeView1.Nodes.Add("", "Tools options properties",
                                                            this.treeView1.ImageList.Images.IndexOfKey("Library"),
                                                            this.treeView1.ImageList.Images.IndexOfKey("Library"));

            // Tools-options entries are nested two levels deep, category then page, and each page
            // becomes a node under its category.
            RegistryKey automationProperties = visualStudioKey.OpenSubKey("AutomationProperties");
            string[] categoryNames = automationProperties.GetSubKeyNames();
            foreach (string categoryName in categoryNames)
            {
                TreeNode n = rootObjects.Nodes.Add("", categoryName,
                                                   this.treeView1.ImageList.Images.IndexOfKey("Object"),
                                                   this.treeView1.ImageList.Images.IndexOfKey("Object"));

                RegistryKey category = automationProperties.OpenSubKey(categoryName);
                string[] pageNames = category.GetSubKeyNames();
                foreach (string pageName in pageNames)
                {
                    TreeNode n2 = n.Nodes.Add("", pageName,
                                              this.treeView1.ImageList.Images.IndexOfKey("Object"),
                                              this.treeView1.ImageList.Images.IndexOfKey("Object"));

                    RegistryKey page = category.OpenSubKey(pageName);
                    // Category "Env" with page "General" gives the page node the snippet
                    // DTE.Properties("Env", "General").
                    n2.Tag = String.Format("DTE.Properties(\"{0}\", \"{1}\")", categoryName, pageName);

                    // Any exception from resolving or enumerating a page is swallowed, so that
                    // page keeps its node and snippet but gets no property children, and the loop
                    // moves on.
                    try
                    {
                        EnvDTE.Properties properties = this._applicationObject.get_Properties(categoryName, pageName);
                        if (properties != null)
                        {
                            foreach (Property prop in properties)
                            {
                                TreeNode n3 = n2.Nodes.Add("", prop.Name,
                                                           this.treeView1.ImageList.Images.IndexOfKey("Property"),
                                                           this.treeView1.ImageList.Images.IndexOfKey("Property"));

                                // A property "Size" under the same page becomes
                                // DTE.Properties("Env", "General").Item("Size").
                                n3.Tag = String.Format("DTE.Properties(\"{0}\", \"{1}\").Item(\"{2}\")",
                                                       categoryName, pageName, prop.Name);
                            }
                        }
                    }
                    catch
                    {
                    }
                    page.Close();
                }
                category.Close();
            }
            automationProperties.Close();
            visualStudioKey.Close();
        }

        private void closeButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Writes the selected node's snippet into the active document at the editor selection.
        /// </summary>
        private void copyActiveDocButton_Click(object sender, System.EventArgs e)
        {
            // Nothing is written without a snippet or without an open text document.
            Document activeDocument = this._applicationObject.ActiveDocument;
            // The as-cast yields null for documents that do not expose a TextDocument, so non-text
            // documents fall through to doing nothing.
            TextDocument document = activeDocument == null ? null : activeDocument.Object("TextDocument") as TextDocument;
            if (document != null && this.treeView1.SelectedNode != null && this.treeView1.SelectedNode.Tag != null)
            {
                // Setting TextSelection.Text replaces any selected text, or inserts at the caret
                // when nothing is selected.
                document.Selection.Text = (string) this.treeView1.SelectedNode.Tag;
            }
        }

        private void copyClipboardButton_Click(object sender, System.EventArgs e)
        {
            // No selected node, or one without a snippet, leaves the clipboard unchanged.
            if (this.treeView1.SelectedNode != null && this.treeView1.SelectedNode.Tag != null)
            {
                // The cast holds because the constructor only ever stores strings in Tag; category
                // and root nodes have no Tag and are filtered out above.
                Clipboard.SetText((string) this.treeView1.SelectedNode.Tag);
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets Form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tree and the three buttons, wires their Click handlers, and sets
        /// CancelButton to closeButton so Escape closes the fixed-size dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.copyClipboardButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.copyActiveDocButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Location = new System.Drawing.Point(12, 12);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(556, 293);
            this.treeView1.TabIndex = 0;
            // 
            // copyClipboardButton
            // 
            this.copyClipboardButton.Location = new System.Drawing.Point(12, 311);
            this.copyClipboardButton.Name = "copyClipboardButton";
            this.copyClipboardButton.Size = new System.Drawing.Size(182, 23);
            this.copyClipboardButton.TabIndex = 1;
            this.copyClipboardButton.Text = "Copy Code To Clipboard";
            this.copyClipboardButton.UseVisualStyleBackColor = true;
            this.copyClipboardButton.Click += new System.EventHandler(this.copyClipboardButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(386, 311);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(182, 23);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // copyActiveDocButton
            // 
            this.copyActiveDocButton.Location = new System.Drawing.Point(200, 311);
            this.copyActiveDocButton.Name = "copyActiveDocButton";
            this.copyActiveDocButton.Size = new System.Drawing.Size(182, 23);
            this.copyActiveDocButton.TabIndex = 3;
            this.copyActiveDocButton.Text = "Copy Code To Active Document";
            this.copyActiveDocButton.UseVisualStyleBackColor = true;
            this.copyActiveDocButton.Click += new System.EventHandler(this.copyActiveDocButton_Click);
            // 
            // LateBoundDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(580, 346);
            this.Controls.Add(this.copyActiveDocButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.copyClipboardButton);
            this.Controls.Add(this.treeView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LateBoundDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Late-Bound Items Available to Extensibility";
            this.ResumeLayout(false);
        }
    }
}
