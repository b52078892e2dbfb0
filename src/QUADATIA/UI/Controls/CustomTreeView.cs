using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// 带复选框的树：记住最近勾选的节点（checkedNode），节点挂在GetRootNode返回的根下即为顶层节点。
    /// </summary>
    public class CustomTreeView : TreeView
    {
        private readonly CustomTreeNode rootNode = new CustomTreeNode();

        /// <summary>
        /// 最近勾选的节点；取消勾选时清空。
        /// </summary>
        public CustomTreeNode checkedNode;

        public bool AutoExpandTagNode { get; set; }
        public bool CheckByMouseSelect { get; set; }
        public bool ConvertSelectedToCheckedNode { get; set; }
        public bool DrawDotLine { get; set; }
        public Image OpenIcon { get; set; }
        public Image CloseIcon { get; set; }
        public int OpenNodeImageIndex { get; set; }
        public int CloseNodeImageIndex { get; set; }

        public CustomTreeView()
        {
            CheckBoxes = true;
        }

        public CustomTreeNode GetRootNode()
        {
            return rootNode;
        }

        public CustomTreeNode AddNode(string text, CustomTreeNode parent)
        {
            CustomTreeNode node = new CustomTreeNode();
            node.Text = text;
            if (parent == rootNode)
                Nodes.Add(node);
            else
                parent.Nodes.Add(node);
            return node;
        }

        public void ClearNodes()
        {
            Nodes.Clear();
            checkedNode = null;
        }

        /// <summary>
        /// 读取图标文件；文件不存在时为null。
        /// </summary>
        public static Image LoadImageFromFile(string path)
        {
            return File.Exists(path) ? Image.FromFile(path) : null;
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (e.Node.Checked)
                checkedNode = e.Node as CustomTreeNode;
            else if (e.Node == checkedNode)
                checkedNode = null;
            base.OnAfterCheck(e);
        }
    }

    /// <summary>
    /// CustomTreeView的节点：展开/收起图标与是否末节点。
    /// </summary>
    public class CustomTreeNode : TreeNode
    {
        public bool IsLastNode { get; set; }
        public Image OpenIcon { get; set; }
        public Image CloseIcon { get; set; }
    }
}
