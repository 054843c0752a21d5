using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI.HtmlControls;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Admin sign-in and the admin top frame (admin/managetop.aspx).
    /// </summary>
    [Collection("site")]
    public class AdminTests
    {
        private static int Cells(string html)
        {
            return Regex.Matches(html, "class=\"button_down\"").Count;
        }

        [Fact]
        public void Seeded_admin_signs_in_and_sees_every_module_of_the_group()
        {
            Http b = new Http();
            b.SignIn();
            Assert.Equal(302, b.Status);
            Assert.Equal("/admin/managetop.aspx", b.Location);
            string top = b.Get("admin/managetop.aspx");
            Assert.Equal(8, Cells(top));
            Assert.Contains("tplabel/Ghtml_maker.aspx", top);
            Assert.Contains("点击这里获取最新信息", top);
            Assert.DoesNotContain("调式模式", top);
        }

        [Fact]
        public void Wrong_password_locked_user_and_empty_field_are_refused_with_their_messages()
        {
            Http b = new Http();
            Assert.Contains("用户名不存在或者密码错误", b.PostBack("admin/login.aspx", "UserName=admin&PassWord=wrong"));
            Assert.Contains("用户名不存在或者密码错误", b.PostBack("admin/login.aspx", "UserName=nobody&PassWord=admin888"));
            Site.Run(typeof(AdminTests), nameof(Add_locked_in_site));
            Assert.Contains("用户名不存在或者密码错误", b.PostBack("admin/login.aspx", "UserName=locked1&PassWord=pw1"));
            Assert.Contains("用户与密码不能为空", b.PostBack("admin/login.aspx", "UserName=admin&PassWord="));
        }

        [Fact]
        public void Without_sign_in_the_top_frame_sends_to_the_sign_in_page()
        {
            Http b = new Http();
            b.Get("admin/managetop.aspx");
            Assert.Equal(302, b.Status);
            Assert.Equal("/admin/login.aspx", b.Location);
            b.SignIn("admin", "wrong");
            b.Get("admin/managetop.aspx");
            Assert.Equal("/admin/login.aspx", b.Location);
        }

        [Fact]
        public void The_menu_follows_the_group_permission_list()
        {
            Site.Run(typeof(AdminTests), nameof(Add_editor_in_site));
            Http b = new Http().SignIn("editor1", "pw1");
            string top = b.Get("admin/managetop.aspx");
            Assert.Equal(2, Cells(top));
            Assert.Contains("model/Gmodel_list.aspx", top);
            Assert.Contains("spider/Gcaijilist.aspx", top);
            Site.Run(typeof(AdminTests), nameof(Widen_editor_group_in_site));
            Assert.Equal(3, Cells(b.Get("admin/managetop.aspx")));
        }

        public static void Add_editor_in_site()
        {
            Web.Request();
            DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_admingroup(id,adminGroupid,GroupName,t_auth_List) values(90,'ag_ed','编辑','md000p,caiji000p')");
            DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_User(id,UserNumid,UserName,UserPwd,isAdmin,UserGroupNumber,isLock) values(90,'u_ed','editor1',@p,1,'ag_ed',0)",
                welvozaDbParameter.make("@p", Input.MD5("pw1")));
        }

        public static void Add_locked_in_site()
        {
            Web.Request();
            DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_User(id,UserNumid,UserName,UserPwd,isAdmin,UserGroupNumber,isLock) values(91,'u_lk','locked1',@p,1,'ag_root',1)",
                welvozaDbParameter.make("@p", Input.MD5("pw1")));
        }

        public static void Widen_editor_group_in_site()
        {
            Web.Request();
            DbHelper.ExecuteNonQuery(CommandType.Text, "update jw_admingroup set t_auth_List='md000p,caiji000p,htm000p' where adminGroupid='ag_ed'");
        }

        [Fact]
        public void Debug_banner_shows_only_in_debug_or_developing_mode()
        {
            Site.Run(typeof(AdminTests), nameof(Debug_banner_in_site));
        }

        public static void Debug_banner_in_site()
        {
            Assert.Equal("", TopFrame().debugmsg);
            WELVOZA.admin.manageTop.is_developing = 1;
            Assert.Contains("调式模式", TopFrame().debugmsg);
            WELVOZA.admin.manageTop.is_developing = 0;
            WELVOZA.lib.model.sys_vars.is_debug = 1;
            Assert.Contains("调式模式", TopFrame().debugmsg);
            WELVOZA.lib.model.sys_vars.is_debug = 0;
        }

        private static WELVOZA.admin.manageTop TopFrame()
        {
            Web.Request();
            WELVOZA.admin.manageTop p = new WELVOZA.admin.manageTop();
            foreach (string f in new[] { "navi_index", "checkveriframe" })
            {
                typeof(WELVOZA.admin.manageTop).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(p, new HtmlGenericControl("div"));
            }
            typeof(WELVOZA.admin.manageTop).GetMethod("Page_Load", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(p, new object[] { null, null });
            return p;
        }
    }
}
