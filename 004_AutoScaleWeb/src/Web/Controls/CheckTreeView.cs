/*
 * Holds TreeNodeCheckChanged back until post data has been loaded, and drops the event for checks
 * set from code. LoadPostData collects the nodes into changed, RaisePostDataChangedEvent raises
 * them afterwards, and OnTreeNodeCheckChanged routes each event by which of those two phases is
 * running.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.WebControls
{
    /// <summary>
    /// 与.NET上的ASP.NET一样引发TreeNodeCheckChanged的TreeView: 表单载入后(RaisePostDataChangedEvent),
    /// 回发表单改变了勾选的节点各引发一次. Mono的TreeView在TreeNode.Checked的setter中引发: 代码绑定时勾选节点也引发,
    /// 且在LoadPostData遍历树的途中引发, 重建树的处理(Roles.aspx)会因此递归或打断遍历.
    /// </summary>
    public class CheckTreeView : TreeView
    {
        /// <summary>
        /// Non-null only while LoadPostData runs; this marks the collecting phase.
        /// </summary>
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
                // Returning true when nodes were collected makes ASP.NET call
                // RaisePostDataChangedEvent, even when the base reported no change.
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
            // The list is swapped out before raising, so handlers that rebuild the tree or cause
            // another load do not change the list being enumerated.
            changed = new List<TreeNode>();
            foreach (TreeNode node in nodes)
            {
                // Calls the base directly, because the override would drop the event now that
                // loading is null and raising is false.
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
            // 否则: 代码设定的勾选, 在.NET上不引发事件
        }
    }
}
