using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.WebControls
{
    /// <summary>
    /// A TreeView that raises TreeNodeCheckChanged as ASP.NET on .NET does: once for each node whose tick the
    /// posted form changed, after the form has been loaded (RaisePostDataChangedEvent). Mono's TreeView raises it
    /// from the TreeNode.Checked setter: also when the code ticks a node it binds, and while it is still walking
    /// the tree in LoadPostData, so a handler that rebuilds the tree (Roles.aspx) recurses or breaks the walk.
    /// </summary>
    public class CheckTreeView : TreeView
    {
        private List<TreeNode> loading;
        private List<TreeNode> changed = new List<TreeNode>();
        private bool raising;

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            loading = new List<TreeNode>();
            try
            {
                bool baseChanged = base.LoadPostData(postDataKey, postCollection);
                changed.AddRange(loading);
                return baseChanged || changed.Count > 0;
            }
            finally
            {
                loading = null;
            }
        }

        protected override void RaisePostDataChangedEvent()
        {
            raising = true;
            try
            {
                base.RaisePostDataChangedEvent();
            }
            finally
            {
                raising = false;
            }
            List<TreeNode> nodes = changed;
            changed = new List<TreeNode>();
            foreach (TreeNode node in nodes)
            {
                base.OnTreeNodeCheckChanged(new TreeNodeEventArgs(node));
            }
        }

        protected override void OnTreeNodeCheckChanged(TreeNodeEventArgs e)
        {
            if (loading != null)
            {
                loading.Add(e.Node);
            }
            else if (raising)
            {
                base.OnTreeNodeCheckChanged(e);
            }
            // else: a tick set by the code, which raises nothing on .NET
        }
    }
}
