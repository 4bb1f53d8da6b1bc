/*
 * Page_Load is empty, so the paging links carry no logic here.
 */
using System;


namespace AutoScaleWeb.ucControls
{
    public partial class ucGridViewPage : System.Web.UI.UserControl
    {
               protected void Page_Load(object sender, EventArgs e)
               {

               }

    }
}
