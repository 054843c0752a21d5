/*
 * Stores the Chinese display texts for admin pages in a fixed string table and hands them out by a
 * two-part key. The static constructor allocates a 500-slot array and fills it through init. The
 * instance constructor runs init again, so creating an object writes the same texts back into
 * their slots. The two-string indexer maps an area or page key plus a part key to one slot. The
 * part key is usually "menu", "dh" or "titlem", or a message name under the "help", "obj", "errs"
 * and "msg" areas. Texts come back exactly as stored, so tokens such as [mid], [mn] and
 * [_rp_cont_xm_name_] stay in the returned string, and any replacement of them happens outside
 * this class.
 */
namespace WELVOZA.strs_t
{
    /// <summary>
    /// strsarr is static inside a generic class, so each closed type gets its own array and its own
    /// static constructor run. For example, strs&lt;int&gt; and strs&lt;string&gt; each hold a
    /// separate array. A text written into one closed type's array through the public field is not
    /// seen through another closed type. Each closed type starts from the same init contents.
    /// </summary>
    public class strs<T>
    {
        /// <summary>
        /// One array is shared by all instances of the same closed type and read directly on every
        /// indexer call. It is public and writable, so any code can replace a slot, or the whole
        /// array, between calls. The length is 500, set in the static constructor. init writes text
        /// into only some indexes from 0 to 217. Every other element keeps the null value a new
        /// string array starts with.
        /// </summary>
        public static string[] strsarr;
        /// <summary>
        /// Calls init on every construction. The static constructor has already allocated and
        /// filled the array before this body can run, so this call only writes the same literals
        /// again. It restores any slot that a caller overwrote through the public field. Slots that
        /// init does not touch keep whatever value they had. If the whole array was replaced with
        /// one shorter than 218 elements, this call throws IndexOutOfRangeException.
        /// </summary>
        public strs()
        {
            strs<T>.init();
        }

        /// <summary>
        /// Runs once per closed generic type, before the first access to strsarr, init, the indexer
        /// or a constructor of that type. The array must be allocated before init runs, because
        /// init assigns by index. Without the array, init would throw a NullReferenceException.
        /// Inside a static constructor, that exception surfaces as a TypeInitializationException on
        /// every later use of the type.
        /// </summary>
        static strs()
        {
            // Fixed capacity of 500 slots. The highest index init writes is 217, so indexes 218 to
            // 499 are free and stay null. A new text placed at 500 or above would need a larger
            // array here, or its assignment in init would throw IndexOutOfRangeException.
            strs<T>.strsarr = new string[500];
            strs<T>.init();
        }

        /// <summary>
        /// Fills the table by plain indexed assignment, one literal or concatenation per slot. It
        /// never clears the array or reads existing values, so running it any number of times gives
        /// the same contents in the slots it writes. It assumes strsarr is already allocated. Most
        /// admin areas take a block of seven slots at a base index, explained at slot 31. The
        /// indexer's hard-coded indexes must change whenever a text moves to another slot here.
        /// </summary>
        public static void init()
        {
            // Slot 0 holds a marker string. The indexer's fallback for unknown keys is the
            // separate literal "none_text" written inside the getter, not this slot.
            strs<T>.strsarr[0] = "none_text_WELVOZA";
            // Top menu bar for the Gvisual_ascx pages. It is an HTML fragment of links with class
            // topnavichar, separated by &nbsp; entities and the ┋ character. The first link opens
            // in a new window (target=_blank). The last two links sit inside an HTML comment, so a
            // browser renders only the first two. The indexer returns this slot for "menu" under
            // acsx_list, acsx_class_list, acsx_class_add and acsx_class_edit.
            strs<T>.strsarr[1] = "&nbsp;<a href=\"Gvisual_ascx_add.aspx\" class=\"topnavichar\" target=_blank>新增[拖拽编程页面/标签]</a>&nbsp;┋&nbsp;<a href=\"Gvisual_ascx_admin.aspx\" class=\"topnavichar\">[拖拽编程页面/标签]管理</a>&nbsp;┋&nbsp;<!--<a href=\"Gvisual_ascx_class_add.aspx\" class=\"topnavichar\">新增控件分类</a>&nbsp;┋&nbsp;<a href=\"Gvisual_ascx_class_admin.aspx\" class=\"topnavichar\">控件分类管理</a>&nbsp;┋&nbsp;-->";
            // Shows the breadcrumb markup that every "dh" text follows. It is a left-aligned div
            // with a home link to ../main.aspx targeting the frame named sys_main, a navidot.gif
            // image as separator, then the page name as plain text. Second-level pages insert one
            // more link and separator before the name, as slot 20 does with
            // Gvisual_ascx_class_admin.aspx. The relative paths assume the page sits two folders
            // below the images folder.
            strs<T>.strsarr[2] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />[拖拽编程页面/标签]管理</div>";
            strs<T>.strsarr[3] = "[拖拽编程页面/标签]管理";
            // Slots 4 and 5 hold identical text, returned for "sys" with "ver" and "verb"
            // respectively. The text ends in "V" with nothing after it in this table.
            strs<T>.strsarr[4] = "新乙王万能cms V";
            strs<T>.strsarr[5] = "新乙王万能cms V";
            // Slots 6 to 10 are login-related messages. The indexer returns them under "msg" for
            // the part keys pwderr (6), checkcodegq (7), checkcodeerr (8), anquanmaerr (9) and
            // pwderrb (10), in that order.
            strs<T>.strsarr[6] = "用户与密码不能为空,详细请查看帮助说明!";
            strs<T>.strsarr[7] = "验证码过期，请返回重新登录!";
            strs<T>.strsarr[8] = "输入验证码错误!";
            strs<T>.strsarr[9] = "输入的安全码错误!";
            strs<T>.strsarr[10] = "用户名不存在或者密码错误";
            // Slots 11, 12, 14, 15, 20 and 21 are the breadcrumbs and titles of the
            // control-category list, add and edit pages. These pages have no menu slot of their
            // own. The indexer gives all of them slot 1 for "menu".
            strs<T>.strsarr[11] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />控件分类</div>";
            strs<T>.strsarr[12] = "自定义控件分类管理";
            // Slot 13 is returned for "msg"/"tochoose". Slots 16 and 17 belong to the "help" area
            // as "text" and "choose". Slots 18 and 19 are "msg"/"addok" and "msg"/"editok".
            strs<T>.strsarr[13] = "请至少选中一个";
            strs<T>.strsarr[14] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加控件分类</div>";
            strs<T>.strsarr[15] = "添加控件分类";
            strs<T>.strsarr[16] = "请输入汉字或者字母组合";
            strs<T>.strsarr[17] = "请点击三角形箭头下拉按钮后选择";
            strs<T>.strsarr[18] = "添加成功...";
            strs<T>.strsarr[19] = "修改成功...";
            strs<T>.strsarr[20] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gvisual_ascx_class_admin.aspx\" target=\"sys_main\" class=\"list_link\">分类列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑控件分类</div>";
            strs<T>.strsarr[21] = "编辑控件分类";
            // Slots 22 to 28 are all reached under "msg". The part keys are rootclass (22),
            // editclassperr (23), nowshow (24), all (25), ser_ret (26), show_recyle (27) and
            // show_none_del (28).
            strs<T>.strsarr[22] = "顶级分类";
            strs<T>.strsarr[23] = "所属分类不能为自己或自己的子分类";
            strs<T>.strsarr[24] = "当前显示:";
            strs<T>.strsarr[25] = "全部";
            strs<T>.strsarr[26] = "的搜索结果";
            strs<T>.strsarr[27] = "显示回收站";
            strs<T>.strsarr[28] = "显示未删除数据";
            // Slots 29 and 30 are the breadcrumb and title of the add page for custom controls,
            // read by acsx_add. No menu text exists for that page, so acsx_add has no "menu" case.
            strs<T>.strsarr[29] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加自定义控件</div>";
            strs<T>.strsarr[30] = "添加自定义控件";
            // From here most areas use seven slots from a base b. The layout is: b edit
            // breadcrumb, b+1 edit title, b+2 add breadcrumb, b+3 add title, b+4 shared menu bar,
            // b+5 list breadcrumb, b+6 list title. For column categories b is 31. So edit reads
            // 31/32, add reads 33/34, and all three pages read menu 35; list reads 36/37.
            strs<T>.strsarr[31] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gclass_list.aspx\" target=\"sys_main\" class=\"list_link\">分类列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑分类</div>";
            strs<T>.strsarr[32] = "编辑分类";
            strs<T>.strsarr[33] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加分类</div>";
            strs<T>.strsarr[34] = "添加栏目分类";
            strs<T>.strsarr[35] = "&nbsp;<a href=\"Gclass_add.aspx\" class=\"topnavichar\">新增站点栏目分类</a>&nbsp;┋&nbsp;<a href=\"Gclass_list.aspx\" class=\"topnavichar\">栏目分类管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[36] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />栏目分类管理</div>";
            strs<T>.strsarr[37] = "分类管理";
            // Content models follow the seven-slot layout with base 38. Edit reads 38/39, add
            // reads 40/41, the shared menu is 42 (38+4), and list reads 43/44. The menu links
            // Gmodel_add.aspx and Gmodel_list.aspx carry no query string.
            strs<T>.strsarr[38] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gmodel_list.aspx\" target=\"sys_main\" class=\"list_link\">模型列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑模型</div>";
            strs<T>.strsarr[39] = "编辑模型";
            strs<T>.strsarr[40] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加模型</div>";
            strs<T>.strsarr[41] = "添加内容模型";
            strs<T>.strsarr[42] = "&nbsp;<a href=\"Gmodel_add.aspx\" class=\"topnavichar\">新增内容模型/自定义表单</a>&nbsp;┋&nbsp;<a href=\"Gmodel_list.aspx\" class=\"topnavichar\">模型管理/自定义表单管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[43] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />模型管理</div>";
            strs<T>.strsarr[44] = "内容模型管理";
            // Slots 45 to 53 mix object labels and errors. Under "obj", model is 45, xm_name 48,
            // xm_danwei 49, data_table 50 and mulu 51. Under "errs", none_err is 46, only_char 47,
            // name_cunzai 52 and cunzai 53. Slot 53 has no subject of its own, so it reads as the
            // end of a sentence whose start is placed before it.
            strs<T>.strsarr[45] = "模型";
            strs<T>.strsarr[46] = "不能为空";
            strs<T>.strsarr[47] = "只能为字母组合";
            strs<T>.strsarr[48] = "项目名称";
            strs<T>.strsarr[49] = "项目单位";
            strs<T>.strsarr[50] = "数据表";
            strs<T>.strsarr[51] = "目录";
            strs<T>.strsarr[52] = "名称已存在，请换一个";
            strs<T>.strsarr[53] = "已存在，请换一个";
            // Slot 54 is "help"/"onlychar". Slots 55 and 56 are reached as "errs"/"yes" and
            // "errs"/"no", even though they are plain answers rather than errors. Slots 57 and 58
            // are "errs"/"sysmodelnodel" and "errs"/"sys_ascx_nodel".
            strs<T>.strsarr[54] = "请输入纯字母组合";
            strs<T>.strsarr[55] = "是";
            strs<T>.strsarr[56] = "否";
            strs<T>.strsarr[57] = "系统模型无法删除";
            strs<T>.strsarr[58] = "系统控件无法删除";
            // Custom field controls use the seven-slot layout with base 59. Edit reads 59/60, add
            // reads 61/62, menu is 63, and list reads 64/65. This is the only second-level
            // breadcrumb here whose middle link points to Gmodel_ascx_list.aspx.
            strs<T>.strsarr[59] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gmodel_ascx_list.aspx\" target=\"sys_main\" class=\"list_link\">自定义字段控件列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑控件配置</div>";
            strs<T>.strsarr[60] = "编辑控件配置";
            strs<T>.strsarr[61] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />注册新控件</div>";
            strs<T>.strsarr[62] = "注册控件";
            strs<T>.strsarr[63] = "&nbsp;<a href=\"Gmodel_ascx_add.aspx\" class=\"topnavichar\">注册新控件</a>&nbsp;┋&nbsp;<a href=\"Gmodel_ascx_list.aspx\" class=\"topnavichar\">控件管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[64] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />自定义字段控件管理</div>";
            strs<T>.strsarr[65] = "控件管理";
            // Slots 66, 67 and 70 are "obj" labels: ziduan, path and ascx_name. Slots 68 and 69
            // are "errs"/"sys_ascx_patherr" and "errs"/"onlyuse_rootpath".
            strs<T>.strsarr[66] = "字段名";
            strs<T>.strsarr[67] = "路径";
            strs<T>.strsarr[68] = "控件路径错误，找不到控件";
            strs<T>.strsarr[69] = "路径请使用相对路径,不能/号开头";
            strs<T>.strsarr[70] = "控件名";
            // pm and pt are literal tokens, not looked-up values. Each concatenation copies
            // "[mid]" or "[mn]" into the stored text. For example, slot 75 contains
            // "Gmodel_fields_add.aspx?id=[mid]" and "[模型:[mn]]字段管理". The indexer returns these
            // tokens untouched. If they are not replaced before output, the links carry id=[mid]
            // as is.
            string pm = "[mid]";
            string pt = "[mn]";
            // Model fields follow the seven-slot layout with base 71. Edit reads 71/72, add reads
            // 73/74, menu is 75, and list reads 76/77. Slots 71, 75, 76 and 77 carry the [mid]
            // and/or [mn] tokens. Slots 72, 73 and 74 are plain text.
            strs<T>.strsarr[71] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gmodel_fields_list.aspx?id=" + pm + "\" target=\"sys_main\" class=\"list_link\">[模型:" + pt + "]字段列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑字段</div>";
            strs<T>.strsarr[72] = "编辑字段";
            strs<T>.strsarr[73] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />新建字段</div>";
            strs<T>.strsarr[74] = "新建字段";
            strs<T>.strsarr[75] = "&nbsp;<a href=\"Gmodel_fields_add.aspx?id=" + pm + "\" class=\"topnavichar\">新建字段</a>&nbsp;┋&nbsp;<a href=\"Gmodel_fields_list.aspx?id=" + pm + "\" class=\"topnavichar\">[模型:" + pt + "]字段管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[76] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />[模型:" + pt + "]字段管理</div>";
            strs<T>.strsarr[77] = "[模型:" + pt + "]字段管理";
            // Slots 78 and 79 are "errs"/"qiyong" and "errs"/"jinyong". Slot 80 is
            // "obj"/"ziduan_bieming". Slots 81 to 83 are "errs"/"bangding_re",
            // "errs"/"sys_ziduan_nodel" and "errs"/"syszd_re".
            strs<T>.strsarr[78] = "启用";
            strs<T>.strsarr[79] = "禁用";
            strs<T>.strsarr[80] = "字段别名";
            strs<T>.strsarr[81] = "指定的字段类型绑定已被使用，一个模型内同一字段类型绑定被最多使用一次，请换一个";
            strs<T>.strsarr[82] = "系统字段无法删除";
            strs<T>.strsarr[83] = "指定的字段名称已被系统字段使用，请换一个字段名称";
            // Content pages use the seven-slot layout with base 84. Edit reads 84/85, add reads
            // 86/87, menu is 88, and list reads 89/90. Every one of these slots contains the
            // [_rp_cont_xm_name_] token. Slots 84 and 88 also contain model_id=[mid], built from
            // pm, so both kinds of token come back unreplaced.
            strs<T>.strsarr[84] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gcontent_list.aspx?model_id=" + pm + "\" target=\"sys_main\" class=\"list_link\">[_rp_cont_xm_name_]列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑[_rp_cont_xm_name_]</div>";
            strs<T>.strsarr[85] = "编辑[_rp_cont_xm_name_]";
            strs<T>.strsarr[86] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />新建[_rp_cont_xm_name_]</div>";
            strs<T>.strsarr[87] = "新建[_rp_cont_xm_name_]";
            strs<T>.strsarr[88] = "&nbsp;<a href=\"Gcontent_edit.aspx?model_id=" + pm + "\" class=\"topnavichar\">新建[_rp_cont_xm_name_]</a>&nbsp;┋&nbsp;<a href=\"Gcontent_list.aspx?model_id=" + pm + "\" class=\"topnavichar\">[_rp_cont_xm_name_]管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[89] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />[_rp_cont_xm_name_]管理</div>";
            strs<T>.strsarr[90] = "[_rp_cont_xm_name_]管理";
            // Topics use the seven-slot layout with base 91, covering slots 91 to 97. Slot 98 is
            // "errs"/"ztname_cunzai". Slots 99 and 100 are never assigned and stay null. New texts
            // could go there without moving any existing index.
            strs<T>.strsarr[91] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gzt_list.aspx\" target=\"sys_main\" class=\"list_link\">专题列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑专题</div>";
            strs<T>.strsarr[92] = "编辑专题";
            strs<T>.strsarr[93] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加专题</div>";
            strs<T>.strsarr[94] = "添加专题";
            strs<T>.strsarr[95] = "&nbsp;<a href=\"Gzt_edit.aspx\" class=\"topnavichar\">新增专题</a>&nbsp;┋&nbsp;<a href=\"Gzt_list.aspx\" class=\"topnavichar\">专题管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[96] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />专题管理</div>";
            strs<T>.strsarr[97] = "专题管理";
            strs<T>.strsarr[98] = "专题名已存在";
            // Sites use the seven-slot layout with base 101, so c_site_edit reads 105/101/102 for
            // menu/dh/titlem. Slots 108 to 110 stay null. The next block starts at 111, keeping
            // each area on a multiple of ten plus one.
            strs<T>.strsarr[101] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gsite_list.aspx\" target=\"sys_main\" class=\"list_link\">站点列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑站点</div>";
            strs<T>.strsarr[102] = "编辑站点";
            strs<T>.strsarr[103] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加站点</div>";
            strs<T>.strsarr[104] = "添加站点";
            strs<T>.strsarr[105] = "&nbsp;<a href=\"Gsite_add.aspx\" class=\"topnavichar\">新增站点</a>&nbsp;┋&nbsp;<a href=\"Gsite_list.aspx\" class=\"topnavichar\">站点管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[106] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />站点管理</div>";
            strs<T>.strsarr[107] = "站点管理";
            // Document attributes (biaozi pages) use base 111, so slots 111 to 117 follow the
            // seven-slot layout. The menu at 115 links Gbiaozi_edit.aspx for adding, so the add
            // and edit actions share one page name.
            strs<T>.strsarr[111] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gbiaozi_list.aspx\" target=\"sys_main\" class=\"list_link\">文档属性列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑文档属性</div>";
            strs<T>.strsarr[112] = "编辑文档属性";
            strs<T>.strsarr[113] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加文档属性</div>";
            strs<T>.strsarr[114] = "添加文档属性";
            strs<T>.strsarr[115] = "&nbsp;<a href=\"Gbiaozi_edit.aspx\" class=\"topnavichar\">新增文档属性</a>&nbsp;┋&nbsp;<a href=\"Gbiaozi_list.aspx\" class=\"topnavichar\">文档属性管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[116] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />文档属性管理</div>";
            strs<T>.strsarr[117] = "文档属性管理";
            // System labels use base 121 (slots 121 to 127, menu 125). Their pages are
            // Glabel_sys_list.aspx and Glabel_sys_edit.aspx.
            strs<T>.strsarr[121] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Glabel_sys_list.aspx\" target=\"sys_main\" class=\"list_link\">标签列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑标签</div>";
            strs<T>.strsarr[122] = "编辑标签";
            strs<T>.strsarr[123] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加标签</div>";
            strs<T>.strsarr[124] = "添加标签";
            strs<T>.strsarr[125] = "&nbsp;<a href=\"Glabel_sys_edit.aspx\" class=\"topnavichar\">新增标签</a>&nbsp;┋&nbsp;<a href=\"Glabel_sys_list.aspx\" class=\"topnavichar\">标签管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[126] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />标签管理</div>";
            strs<T>.strsarr[127] = "标签管理";
            // Free labels use base 131 (slots 131 to 137, menu 135). The layout and page names
            // mirror the system-label block above, with "free" in place of "sys".
            strs<T>.strsarr[131] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Glabel_free_list.aspx\" target=\"sys_main\" class=\"list_link\">自由标签列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑自由标签</div>";
            strs<T>.strsarr[132] = "编辑自由标签";
            strs<T>.strsarr[133] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加自由标签</div>";
            strs<T>.strsarr[134] = "添加自由标签";
            strs<T>.strsarr[135] = "&nbsp;<a href=\"Glabel_free_edit.aspx\" class=\"topnavichar\">新增自由标签</a>&nbsp;┋&nbsp;<a href=\"Glabel_free_list.aspx\" class=\"topnavichar\">自由标签管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[136] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />自由标签管理</div>";
            strs<T>.strsarr[137] = "自由标签管理";
            // Administrators/users use base 141 (slots 141 to 147, menu 145), read by the
            // c_admin_* keys.
            strs<T>.strsarr[141] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gadmin_list.aspx\" target=\"sys_main\" class=\"list_link\">管理员/用户列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑管理员/用户</div>";
            strs<T>.strsarr[142] = "编辑管理员/用户";
            strs<T>.strsarr[143] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加管理员/用户</div>";
            strs<T>.strsarr[144] = "添加管理员/用户";
            strs<T>.strsarr[145] = "&nbsp;<a href=\"Gadmin_edit.aspx\" class=\"topnavichar\">新增管理员/用户</a>&nbsp;┋&nbsp;<a href=\"Gadmin_list.aspx\" class=\"topnavichar\">管理员/用户管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[146] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />管理员/用户管理</div>";
            strs<T>.strsarr[147] = "管理员/用户管理";
            // Administrator groups use base 151 (slots 151 to 157, menu 155), read by the
            // c_admingroup_* keys.
            strs<T>.strsarr[151] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gadmingroup_list.aspx\" target=\"sys_main\" class=\"list_link\">管理员组列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑管理员组</div>";
            strs<T>.strsarr[152] = "编辑管理员组";
            strs<T>.strsarr[153] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加管理员组</div>";
            strs<T>.strsarr[154] = "添加管理员组";
            strs<T>.strsarr[155] = "&nbsp;<a href=\"Gadmingroup_edit.aspx\" class=\"topnavichar\">新增管理员组</a>&nbsp;┋&nbsp;<a href=\"Gadmingroup_list.aspx\" class=\"topnavichar\">管理员组管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[156] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />管理员组管理</div>";
            strs<T>.strsarr[157] = "管理员组管理";
            // System settings start a block at 161, but the indexer reads only 161, 162 and 165,
            // through c_sets_edit. Slot 165 is just "&nbsp;", so the settings page's menu renders
            // as a single non-breaking space. Slot 164 is an empty string, not null.
            strs<T>.strsarr[161] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gsets.aspx\" target=\"sys_main\" class=\"list_link\">系统设置</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑系统设置</div>";
            strs<T>.strsarr[162] = "编辑系统设置";
            strs<T>.strsarr[163] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加</div>";
            strs<T>.strsarr[164] = "";
            strs<T>.strsarr[165] = "&nbsp;";
            strs<T>.strsarr[166] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />管理员组管理</div>";
            strs<T>.strsarr[167] = "系统设置";
            // Collection projects (caiji pages) use base 171 (slots 171 to 177, menu 175). Their
            // page names are Gcaijiadd.aspx and Gcaijilist.aspx, without an underscore before add
            // or list.
            strs<T>.strsarr[171] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gcaijilist.aspx\" target=\"sys_main\" class=\"list_link\">采集项目列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑采集项目</div>";
            strs<T>.strsarr[172] = "编辑采集项目";
            strs<T>.strsarr[173] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加采集项目</div>";
            strs<T>.strsarr[174] = "添加采集项目";
            strs<T>.strsarr[175] = "&nbsp;<a href=\"Gcaijiadd.aspx\" class=\"topnavichar\">新增采集项目</a>&nbsp;┋&nbsp;<a href=\"Gcaijilist.aspx\" class=\"topnavichar\">采集项目管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[176] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />采集项目管理</div>";
            strs<T>.strsarr[177] = "采集项目管理";
            // pze is reassigned before each of the blocks at 181, 191, 201 and 211. Each block
            // uses the value current when its lines run, so moving an assignment changes the texts
            // around it. For example, slot 182 ("编辑" + pze) becomes "编辑会员自定义字段" here. Slot 192
            // gets "编辑会员" after the reassignment below.
            string pze = "会员自定义字段";
            // Member custom fields use base 181 (slots 181 to 187, menu 185). The list page is
            // Gusers_ziduans.aspx and the add link is Gusers_ziduans_add.aspx.
            strs<T>.strsarr[181] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gusers_ziduans.aspx\" target=\"sys_main\" class=\"list_link\">" + pze + "列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑" + pze + "</div>";
            strs<T>.strsarr[182] = "编辑" + pze;
            strs<T>.strsarr[183] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加" + pze + "</div>";
            strs<T>.strsarr[184] = "添加" + pze;
            strs<T>.strsarr[185] = "&nbsp;<a href=\"Gusers_ziduans_add.aspx\" class=\"topnavichar\">新增" + pze + "</a>&nbsp;┋&nbsp;<a href=\"Gusers_ziduans.aspx\" class=\"topnavichar\">" + pze + "管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[186] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />" + pze + "管理</div>";
            strs<T>.strsarr[187] = pze + "管理";
            // From here to the next reassignment, pze is "会员". It fills the member block at base
            // 191 (slots 191 to 197, menu 195) with links to Gusers_list.aspx and
            // Gusers_edit.aspx.
            pze = "会员";
            strs<T>.strsarr[191] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gusers_list.aspx\" target=\"sys_main\" class=\"list_link\">" + pze + "列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑" + pze + "</div>";
            strs<T>.strsarr[192] = "编辑" + pze;
            strs<T>.strsarr[193] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加" + pze + "</div>";
            strs<T>.strsarr[194] = "添加" + pze;
            strs<T>.strsarr[195] = "&nbsp;<a href=\"Gusers_edit.aspx\" class=\"topnavichar\">新增" + pze + "</a>&nbsp;┋&nbsp;<a href=\"Gusers_list.aspx\" class=\"topnavichar\">" + pze + "管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[196] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />" + pze + "管理</div>";
            strs<T>.strsarr[197] = pze + "管理";
            // pze now fills the member-group custom-field block at base 201 (slots 201 to 207,
            // menu 205). It links Gusergroups_ziduans.aspx and Gusergroups_ziduans_add.aspx.
            pze = "会员组自定义字段";
            strs<T>.strsarr[201] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gusergroups_ziduans.aspx\" target=\"sys_main\" class=\"list_link\">" + pze + "列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑" + pze + "</div>";
            strs<T>.strsarr[202] = "编辑" + pze;
            strs<T>.strsarr[203] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加" + pze + "</div>";
            strs<T>.strsarr[204] = "添加" + pze;
            strs<T>.strsarr[205] = "&nbsp;<a href=\"Gusergroups_ziduans_add.aspx\" class=\"topnavichar\">新增" + pze + "</a>&nbsp;┋&nbsp;<a href=\"Gusergroups_ziduans.aspx\" class=\"topnavichar\">" + pze + "管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[206] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />" + pze + "管理</div>";
            strs<T>.strsarr[207] = pze + "管理";
            // The last value of pze fills the member-group block at base 211 (slots 211 to 217,
            // menu 215). Its pages start with Gusersgroup_, which differs from the Gusergroups_
            // prefix of the block above.
            pze = "会员组";
            strs<T>.strsarr[211] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" /><a href=\"Gusersgroup_list.aspx\" target=\"sys_main\" class=\"list_link\">" + pze + "列表</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />编辑" + pze + "</div>";
            strs<T>.strsarr[212] = "编辑" + pze;
            strs<T>.strsarr[213] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />添加" + pze + "</div>";
            strs<T>.strsarr[214] = "添加" + pze;
            strs<T>.strsarr[215] = "&nbsp;<a href=\"Gusersgroup_edit.aspx\" class=\"topnavichar\">新增" + pze + "</a>&nbsp;┋&nbsp;<a href=\"Gusersgroup_list.aspx\" class=\"topnavichar\">" + pze + "管理</a>&nbsp;┋&nbsp;";
            strs<T>.strsarr[216] = "<div align=\"left\">位置导航：<a href=\"../main.aspx\" target=\"sys_main\" class=\"list_link\">首页</a><img alt=\"\" src=\"../../images/folder/navidot.gif\" border=\"0\" />" + pze + "管理</div>";
            // Slot 217 is the highest index written, so indexes 218 to 499 remain null after init.
            strs<T>.strsarr[217] = pze + "管理";
        }

        /// <summary>
        /// A read-only lookup with no setter. It switches first on pi (an area or page key such as
        /// "c_site_edit"), then on zi (the part key). C# string switches compare exact,
        /// case-sensitive values, and a null key matches no case, so it reaches the default. Every
        /// slot read here is assigned by init, so a null result can only come from outside changes
        /// to strsarr. The getter reads the live static array each time, so it reflects such
        /// changes immediately.
        /// </summary>
        public string this[string pi, string zi]
        {
            get
            {
                // Every path below assigns strarr, including each inner and outer default, so this
                // empty starting value is never what gets returned.
                string strarr = "";
                switch (pi)
                {
                    // The four Gvisual_ascx page keys do not follow the seven-slot layout.
                    // acsx_list, acsx_class_list, acsx_class_add and acsx_class_edit all share
                    // menu slot 1. Their dh/titlem pairs are 2/3, 11/12, 14/15 and 20/21
                    // respectively. They keep the "acsx" spelling in the key, so callers must pass
                    // it exactly that way.
                    case "acsx_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[1];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[2];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[3];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // "sys" gives texts that are not tied to a page. "ver" and "verb" return slots
                    // 4 and 5, which hold the same text. Any other zi returns "none_text".
                    case "sys":
                        switch (zi)
                        {
                            case "ver":
                                strarr = strs<T>.strsarr[4];
                                break;
                            case "verb":
                                strarr = strs<T>.strsarr[5];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "acsx_class_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[1];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[11];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[12];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "acsx_class_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[1];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[14];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[15];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "acsx_class_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[1];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[20];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[21];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // acsx_add has only "dh" (29) and "titlem" (30). A request for "menu" falls to
                    // the default and returns the literal "none_text", not a menu bar. A page
                    // rendering it would show that word.
                    case "acsx_add":
                        switch (zi)
                        {
                            case "dh":
                                strarr = strs<T>.strsarr[29];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[30];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // From here each area has edit, add and list keys over one seven-slot block.
                    // For example, with base 101, c_site_edit returns menu 105, dh 101 and titlem
                    // 102.
                    case "c_site_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[105];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[101];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[102];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // c_site_add returns menu 105, dh 103 and titlem 104, which are base+4, base+2
                    // and base+3 of the site block.
                    case "c_site_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[105];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[103];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[104];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // c_site_list returns menu 105, dh 106 and titlem 107, which are base+4,
                    // base+5 and base+6. The same offsets repeat in every list key below.
                    case "c_site_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[105];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[106];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[107];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // System-label keys map to base 121. Edit reads 121/122, add reads 123/124,
                    // list reads 126/127, and all three read menu 125.
                    case "c_syslabel_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[125];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[121];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[122];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_syslabel_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[125];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[123];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[124];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_syslabel_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[125];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[126];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[127];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Free-label keys map to base 131. Edit reads 131/132, add reads 133/134, list
                    // reads 136/137, and the shared menu is 135.
                    case "c_freelabel_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[135];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[131];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[132];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_freelabel_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[135];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[133];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[134];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_freelabel_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[135];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[136];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[137];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Administrator keys map to base 141. Edit reads 141/142, add reads 143/144,
                    // list reads 146/147, and the shared menu is 145.
                    case "c_admin_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[145];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[141];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[142];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_admin_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[145];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[143];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[144];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_admin_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[145];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[146];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[147];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Administrator-group keys map to base 151. Edit reads 151/152, add reads
                    // 153/154, list reads 156/157, and the shared menu is 155.
                    case "c_admingroup_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[155];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[151];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[152];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_admingroup_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[155];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[153];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[154];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_admingroup_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[155];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[156];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[157];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Member custom-field keys map to base 181, the block built while pze was
                    // "会员自定义字段". Edit reads 181/182, add reads 183/184, list reads 186/187, and
                    // the menu is 185.
                    case "c_user_field_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[185];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[181];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[182];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_user_field_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[185];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[183];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[184];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_user_field_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[185];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[186];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[187];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Member keys map to base 191. Edit reads 191/192, add reads 193/194, list
                    // reads 196/197, and the menu is 195.
                    case "c_user_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[195];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[191];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[192];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_user_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[195];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[193];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[194];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_user_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[195];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[196];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[197];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // The "fieldgp" keys map to base 201, the member-group custom-field block.
                    // Edit reads 201/202, add reads 203/204, list reads 206/207, and the menu is
                    // 205.
                    case "c_user_fieldgp_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[205];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[201];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[202];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_user_fieldgp_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[205];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[203];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[204];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_user_fieldgp_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[205];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[206];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[207];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // The "gp" keys map to base 211, the member-group block. Edit reads 211/212,
                    // add reads 213/214, list reads 216/217, and the menu is 215.
                    case "c_user_gp_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[215];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[211];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[212];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_user_gp_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[215];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[213];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[214];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_user_gp_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[215];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[216];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[217];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Collection-project keys map to base 171. Edit reads 171/172, add reads
                    // 173/174, list reads 176/177, and the menu is 175.
                    case "c_caiji_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[175];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[171];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[172];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_caiji_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[175];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[173];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[174];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_caiji_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[175];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[176];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[177];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Settings have only an edit key. Its menu is slot 165, which holds "&nbsp;",
                    // and its dh/titlem are 161/162. Keys such as "c_sets_add" or "c_sets_list"
                    // are not cases, so they return "none_text" for every zi.
                    case "c_sets_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[165];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[161];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[162];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Document-attribute keys map to base 111. Edit reads 111/112, add reads
                    // 113/114, list reads 116/117, and the shared menu is 115.
                    case "c_biaozi_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[115];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[111];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[112];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_biaozi_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[115];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[113];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[114];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_biaozi_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[115];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[116];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[117];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Column-category keys map to base 31. Edit reads 31/32, add reads 33/34, list
                    // reads 36/37, and the shared menu is 35.
                    case "c_class_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[35];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[31];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[32];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_class_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[35];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[33];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[34];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_class_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[35];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[36];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[37];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Topic keys map to base 91. Edit reads 91/92, add reads 93/94, list reads
                    // 96/97, and the shared menu is 95.
                    case "c_zt_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[95];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[91];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[92];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_zt_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[95];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[93];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[94];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_zt_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[95];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[96];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[97];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Content-model keys map to base 38. Edit reads 38/39, add reads 40/41, list
                    // reads 43/44, and the shared menu is 42.
                    case "c_model_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[42];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[38];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[39];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_model_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[42];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[40];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[41];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_model_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[42];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[43];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[44];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Field-control keys map to base 59. Edit reads 59/60, add reads 61/62, list
                    // reads 64/65, and the shared menu is 63.
                    case "c_model_ascx_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[63];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[59];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[60];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_model_ascx_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[63];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[61];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[62];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_model_ascx_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[63];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[64];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[65];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Model-field keys map to base 71. The texts returned for "menu" (75) and for
                    // list "dh"/"titlem" (76/77) still contain [mid] and/or [mn]. The edit
                    // breadcrumb (71) also contains both tokens.
                    case "c_model_field_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[75];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[71];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[72];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_model_field_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[75];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[73];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[74];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_model_field_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[75];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[76];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[77];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // Content keys map to base 84. Every text returned here contains
                    // [_rp_cont_xm_name_]. The menu (88) and the edit breadcrumb (84) also contain
                    // model_id=[mid].
                    case "c_content_edit":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[88];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[84];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[85];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_content_add":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[88];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[86];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[87];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    case "c_content_list":
                        switch (zi)
                        {
                            case "menu":
                                strarr = strs<T>.strsarr[88];
                                break;
                            case "dh":
                                strarr = strs<T>.strsarr[89];
                                break;
                            case "titlem":
                                strarr = strs<T>.strsarr[90];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // "help" gives hint texts for form inputs: onlychar returns slot 54, text
                    // returns 16, and choose returns 17. They are not grouped by index, so the
                    // slot numbers cannot be derived from one another.
                    case "help":
                        switch (zi)
                        {
                            case "onlychar":
                                strarr = strs<T>.strsarr[54];
                                break;
                            case "text":
                                strarr = strs<T>.strsarr[16];
                                break;
                            case "choose":
                                strarr = strs<T>.strsarr[17];
                                break;
                            default:
                                strarr = "none_text";
                                break;
                        }
                        break;
                    // "obj" gives short labels used to name the thing an error or field refers to.
                    // The mapping is model 45, xm_name 48, xm_danwei 49, data_table 50, mulu 51,
                    // ziduan 66, ziduan_bieming 80, path 67 and ascx_name 70.
                    case "obj":
                        switch (zi)
                        {
                            case "model":
                                strarr = strs<T>.strsarr[45];
                                break;
                            case "xm_name":
                                strarr = strs<T>.strsarr[48];
                                break;
                            case "xm_danwei":
                                strarr = strs<T>.strsarr[49];
                                break;
                            case "data_table":
                                strarr = strs<T>.strsarr[50];
                                break;
                            case "mulu":
                                strarr = strs<T>.strsarr[51];
                                break;
                            case "ziduan":
                                strarr = strs<T>.strsarr[66];
                                break;
                            case "ziduan_bieming":
                                strarr = strs<T>.strsarr[80];
                                break;
                            case "path":
                                strarr = strs<T>.strsarr[67];
                                break;
                            case "ascx_name":
                                strarr = strs<T>.strsarr[70];
                                break;
                            default:
                                strarr = "none_text";
                                break;

                        }
                        break;

                    // "errs" covers validation and rule texts plus a few plain words. The mapping
                    // is none_err 46, only_char 47, name_cunzai 52, ztname_cunzai 98, cunzai 53,
                    // yes 55, no 56, bangding_re 81, sysmodelnodel 57, sys_ascx_nodel 58,
                    // sys_ziduan_nodel 82, syszd_re 83, sys_ascx_patherr 68, onlyuse_rootpath 69,
                    // qiyong 78 and jinyong 79.
                    case "errs":
                        switch (zi)
                        {
                            case "none_err":
                                strarr = strs<T>.strsarr[46];
                                break;
                            case "only_char":
                                strarr = strs<T>.strsarr[47];
                                break;
                            case "name_cunzai":
                                strarr = strs<T>.strsarr[52];
                                break;
                            case "ztname_cunzai":
                                strarr = strs<T>.strsarr[98];
                                break;
                            case "cunzai":
                                strarr = strs<T>.strsarr[53];
                                break;
                            case "yes":
                                strarr = strs<T>.strsarr[55];
                                break;
                            case "no":
                                strarr = strs<T>.strsarr[56];
                                break;
                            case "bangding_re":
                                strarr = strs<T>.strsarr[81];
                                break;
                            case "sysmodelnodel":
                                strarr = strs<T>.strsarr[57];
                                break;
                            case "sys_ascx_nodel":
                                strarr = strs<T>.strsarr[58];
                                break;
                            case "sys_ziduan_nodel":
                                strarr = strs<T>.strsarr[82];
                                break;
                            case "syszd_re":
                                strarr = strs<T>.strsarr[83];
                                break;
                            case "sys_ascx_patherr":
                                strarr = strs<T>.strsarr[68];
                                break;
                            case "onlyuse_rootpath":
                                strarr = strs<T>.strsarr[69];
                                break;
                            case "qiyong":
                                strarr = strs<T>.strsarr[78];
                                break;
                            case "jinyong":
                                strarr = strs<T>.strsarr[79];
                                break;
                            default:
                                strarr = "none_text";
                                break;

                        }
                        break;

                    // "msg" covers login errors and general list and form messages. The mapping is
                    // pwderr 6, checkcodegq 7, checkcodeerr 8, anquanmaerr 9, pwderrb 10, tochoose
                    // 13, addok 18, editok 19, rootclass 22, editclassperr 23, nowshow 24, all 25,
                    // ser_ret 26, show_recyle 27 and show_none_del 28.
                    case "msg":
                        switch (zi)
                        {
                            case "pwderr":
                                strarr = strs<T>.strsarr[6];
                                break;
                            case "checkcodegq":
                                strarr = strs<T>.strsarr[7];
                                break;
                            case "checkcodeerr":
                                strarr = strs<T>.strsarr[8];
                                break;
                            case "anquanmaerr":
                                strarr = strs<T>.strsarr[9];
                                break;
                            case "pwderrb":
                                strarr = strs<T>.strsarr[10];
                                break;
                            case "tochoose":
                                strarr = strs<T>.strsarr[13];
                                break;
                            case "addok":
                                strarr = strs<T>.strsarr[18];
                                break;
                            case "editok":
                                strarr = strs<T>.strsarr[19];
                                break;
                            case "rootclass":
                                strarr = strs<T>.strsarr[22];
                                break;
                            case "editclassperr":
                                strarr = strs<T>.strsarr[23];
                                break;
                            case "nowshow":
                                strarr = strs<T>.strsarr[24];
                                break;
                            case "all":
                                strarr = strs<T>.strsarr[25];
                                break;
                            case "ser_ret":
                                strarr = strs<T>.strsarr[26];
                                break;
                            case "show_recyle":
                                strarr = strs<T>.strsarr[27];
                                break;
                            case "show_none_del":
                                strarr = strs<T>.strsarr[28];
                                break;
                            default:
                                strarr = "none_text";
                                break;

                        }
                        break;

                    // Any pi not listed above, including null and keys that differ only in letter
                    // case, returns "none_text". This is the same literal the inner defaults
                    // return for an unknown zi, so a caller cannot tell from the result which key
                    // was wrong.
                    default:
                        strarr = "none_text";
                        break;
                }
                return strarr;
            }
        }

    }
}
