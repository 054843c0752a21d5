using System.Web;
using System.Web.UI.WebControls;
using WELVOZA.lib.dalFactory;

namespace WELVOZA.admin.model
{
    /// <summary>
    /// 单行文本字段控件 (admin/model/ascx/textbox.ascx): 字段值即文本框的内容
    /// </summary>
    public class textbox : System.Web.UI.UserControl, I_admin_ascx_method
    {
        protected TextBox txt;

        public void init_data(string ziduan_id, string info_id, string input_data, int init_mode)
        {
            txt.Text = info_id == "" ? input_data : adminascx_Ilib.get_a_ziduan_value(ziduan_id, info_id, "");
        }

        public string save_data(string ziduan_id, string info_id)
        {
            adminascx_Ilib.save_a_ziduan_value(ziduan_id, info_id, "", txt.Text);
            return txt.Text;
        }

        public string get_showmode_output(string ziduan_id, string info_id, string input_data)
        {
            return HttpUtility.HtmlEncode(info_id == "" ? input_data : adminascx_Ilib.get_a_ziduan_value(ziduan_id, info_id, ""));
        }

        public string echo_my_ascx_sn_key()
        {
            return "ascx_textbox";
        }
    }
}
