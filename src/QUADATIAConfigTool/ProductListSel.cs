/*
 * Lists product names as child nodes of a tree view's root and lets callers mark one of them as
 * checked. LoadProduct rebuilds the tree and keeps the new nodes in sublist in input order, and
 * CheckNode searches only that array. Exceptions thrown while loading are logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADATIA.UI.Controls;

namespace QUADATIAConfigTool
{
    public partial class ProductListSel : Form
    {
        public ProductListSel()
        {
            InitializeComponent();
            // LoadProduct reads both paths for each node it adds, so change them before loading
            // for new icons to appear.
            OpenIconPath = @"images/taskview/两条杠1.png";
            CloseIconPath = @"images/taskview/两条杠2.png";
        }

        public List<string> productList = new List<string>();


        /// <summary>
        /// 展开/关闭64节点图标
        /// </summary>
        public string OpenIconPath { get; set; }
        public string CloseIconPath { get; set; }

        public void LoadData()
        {

        }

        /// <summary>
        /// Starts empty, so CheckNode called before any load matches nothing.
        /// </summary>
        private CustomTreeNode[] sublist = new CustomTreeNode[0];

        /// <summary>
        /// 加载产品列表
        /// </summary>
        /// <param name="ps"></param>
        public void LoadProduct(List<string> ps)
        {
            productList = ps;
            try
            {
                customTreeView1.checkedNode = null;
                customTreeView1.ClearNodes();
                //遍历产品类系
                //获取根节点
                int nodeindex = 0;
                CustomTreeNode node = this.customTreeView1.GetRootNode();
                // A null ps throws here, after productList has already been replaced, and the
                // exception is only logged.
                sublist = new CustomTreeNode[ps.Count];
                //添加产品模块列表
                while (nodeindex < ps.Count)
                {
                    //添加节点
                    CustomTreeNode tempnode = this.customTreeView1.AddNode(ps[nodeindex], node);
                    tempnode.OpenIcon = CustomTreeView.LoadImageFromFile(OpenIconPath);
                    tempnode.CloseIcon = CustomTreeView.LoadImageFromFile(CloseIconPath);
                    // For {"A","B","C"}, A is checked, C is marked last and sublist holds [A,B,C].
                    // A single item is both checked and last, and an empty list adds no nodes.
                    if (nodeindex == 0)
                    {
                        tempnode.Checked = true;
                    }
                    if (nodeindex == ps.Count - 1)
                    {
                        tempnode.IsLastNode = true;
                    }
                    sublist[nodeindex] = tempnode;
                    nodeindex++;
                }
            }
            catch (Exception ex)
            {
                Log.SysLog.Exception(ex);
            }
        }

        public void CheckNode(string name)
        {
            if (customTreeView1.checkedNode!=null)
            {
                customTreeView1.checkedNode.Checked = false;
            }
            if(sublist!=null)
            {
                foreach(CustomTreeNode node in sublist)
                {
                    // The match is ordinal and case-sensitive. With duplicate names only the first
                    // is checked, and with no match no node is checked again.
                    if(node.Text == name)
                    {
                        node.Checked = true;
                        break;
                    }
                }
            }
        }
    }
}
