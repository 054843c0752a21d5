/*
 * Declares a web part type derived from the ASP.NET WebPart base, adding a template-loading method
 * that takes an identifier.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WELVOZA.lib.webparts
{
    public class welvoza_webparts : System.Web.UI.WebControls.WebParts.WebPart
    {

        public void load_from_a_template(string template_id)
        { }
    }
}
