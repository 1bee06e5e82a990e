/*
 * A WinForms window shows a tree that fills in only when a node is expanded, rooted at ClassName.
 * Each expandable node holds a placeholder "tmp" child so it shows an expand button. Expanding
 * swaps that placeholder for one node per TreeItem in TreeItemList, and collapsing swaps the
 * children back. Double-clicking a node with no children raises EvtPathPicked with its
 * dot-separated full path and its text.
 */
namespace SelleNo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class AttributeBrowser : Form
    {
        private IContainer components;
        private TreeView treeView1;
        public string ClassName { get; set; }

        public List<TreeItem> TreeItemList = new List<TreeItem>();
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.PathSeparator = ".";
            this.treeView1.Size = new System.Drawing.Size(439, 426);
            this.treeView1.TabIndex = 0;
            // 
            // AttributeBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(439, 426);
            this.Controls.Add(this.treeView1);
            this.Name = "AttributeBrowser";
            this.Text = "AttributeBrowser";
            this.Load += new System.EventHandler(this.AttributeBrowser_Load);
            this.ResumeLayout(false);

        }
        public AttributeBrowser()
        {
            this.InitializeComponent();
            // Set before InitTree because the root node takes this text.
            ClassName = "Room";
            treeView1.BeforeExpand += this.treeView1_BeforeExpand;
            treeView1.BeforeCollapse += this.treeView1_BeforeCollapse;
            treeView1.MouseDoubleClick += this.treeView1_MouseDoubleClick;
            InitTree(null);
        }
        public void InitTree(List<TreeItem> itemList)
        {
            // Each call appends these five items again and adds another root, so the list and tree
            // gain duplicates.
            TreeItemList.Add(new TreeItem("erster", "erster", false));
            TreeItemList.Add(new TreeItem("zweiter", "zweiter", false));
            TreeItemList.Add(new TreeItem("dritter", "dritter", false));
            TreeItemList.Add(new TreeItem("vierter", "vierter", true));
            TreeItemList.Add(new TreeItem("fünfter", "fünfter", true));
            TreeNode mainFolder = new TreeNode(ClassName);
            treeView1.Nodes.Add(mainFolder);
            TreeNode tmpNode = new TreeNode("tmp");
            mainFolder.Nodes.Add(tmpNode); //ist einzige Möglichkeit, ein einzelnes aufklappbares element anzuzeigen
            // Expanding raises BeforeExpand, which replaces the placeholder with the items at
            // once.
            mainFolder.Expand();
        }
        private void treeView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Collapsed folder items still hold "tmp", so only leaf items are reported.
            if(treeView1.SelectedNode.FirstNode == null && _pathPicked != null) //wir klicken auf ein attribut nicht auf einen classNknoten 
            {
                
                _pathPicked.Invoke(treeView1.SelectedNode.FullPath, treeView1.SelectedNode.Text);
            }
            
        }

        private void treeView1_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Loaded children are discarded; the placeholder keeps the expand button, and the next
            // expand rebuilds from the list.
            e.Node.Nodes.Clear();
            TreeNode tmpNode = new TreeNode("tmp");
            e.Node.Nodes.Add(tmpNode);
        }

        private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            //im expand event werden die Kinder dann hinzu gefügt
            e.Node.Nodes.Clear();
            // Every node, at any depth, receives the same flat list, so a folder's children repeat
            // the top level.
            foreach(TreeItem item in TreeItemList)
            {
                TreeNode node = new TreeNode(item.Name);
                if (item.IsFolder)
                {
                    TreeNode tmpNode = new TreeNode("tmp");
                    node.Nodes.Add(tmpNode);
                }
                e.Node.Nodes.Add(node);
            }
        }

        public event DelegateTreeNodePath EvtPathPicked
        {
            add { _pathPicked += value; }
            remove { _pathPicked -= value; }
        }

        private DelegateTreeNodePath _pathPicked;

        private void AttributeBrowser_Load(object sender, EventArgs e)
        {

        }
    }
}
