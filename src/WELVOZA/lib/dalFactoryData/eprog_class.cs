/*
 * Persists a block-based code editor in three tables: editor pages, code lines, and the blocks
 * that hold nested lines. Code lines form a doubly linked chain through pre_code_line_id and
 * next_code_line_id, with '0' marking either end. Each line and block also carries comma-separated
 * ancestry lists, and LIKE queries over those lists find descendants. add_eprog creates a page and
 * returns its t_id; add_eprog_codeline inserts a line, creates the blocks an if or loop line owns,
 * then patches neighbour links through update_pre_next_id_set. Moving a line goes through
 * edit_eprog_codeline_pos, which recursively rewrites every nested block and line, and deletions
 * cascade through the same ancestry lists.
 */
using System;
using System.Data;
using System.Data.Common;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.model;

namespace WELVOZA.lib.dalFactoryData
{
    /// <summary>
    /// Every query names its table as Pre concatenated with one of the tbname fields, so these
    /// public fields decide which tables each method reads and writes; ownership checks compare the
    /// uid column with Current_UserName.
    /// </summary>
    public class eprog_class : DbBase, Ieprog_class
	{
        /// <summary>
        /// Page table: one row per editor record keyed by t_id, holding owner uid, the issys lock,
        /// publish state in is_temp_for_edit, output path, label and the saved editor HTML.
        /// </summary>
        public string tbname = "";
        /// <summary>
        /// Code line table keyed by code_line_id; rows link to neighbours by id and to their
        /// enclosing block through p_sub and the p_sub_list ancestry string.
        /// </summary>
        public string tbname1 = "";
        /// <summary>
        /// Block table keyed by sub_id; each block records its owning line in parent_codeline_id
        /// and its ancestry in parent_ul and parent_codeline_list.
        /// </summary>
        public string tbname2 = "";
        /// <summary>
        /// Only cls_tmp_rnd_id touches this table, and it empties it completely.
        /// </summary>
        public string tbname3 = "";
        /// <summary>
        /// The constructor leaves this field as an empty string.
        /// </summary>
        public string tbname4 = "";
        /// <summary>
        /// The fields are public, so a caller that reassigns them after construction sends every
        /// later query to other tables.
        /// </summary>
        public eprog_class()
		{
            this.tbname = "_ep_pagesAscxCodelib";
            this.tbname1 = "_ep_code_lines";
            this.tbname2 = "_ep_subs";
            this.tbname3 = "_ep_tmp_rnd_id";
		}

        //生成单个字符串查询参数
        private DbParameter[] str_param(string name, string value)
        {
            // Builds the single NVarChar(4000) parameter that most lookups here use; a null value
            // is sent as an empty string, so a null id is queried as ''.
            DbParameter[] parameters = {
					welvozaDbParameter.make(name, welvoza_dbtype.NVarChar, 4000)
             };
            parameters[0].Value = value ?? "";
            return parameters;
        }

        /*清除所拖动块 随机ID 记录表。key is sub or codeline or def block .*/
        public void cls_tmp_rnd_id()
        {
            // There is no WHERE clause, so every row in the table is removed, whoever created it.
            String sql = "delete from  " + Pre + (this.tbname3) + "";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, null);
        }
        /*删除编程界面*/
        public void del_page(string tid)
        {
                        // A page flagged issys = 1 aborts the whole call with an exception before
                        // anything is deleted; a t_id with no row skips the check and falls
                        // through to the deletes.
                        string sql = "Select issys From " + Pre + (this.tbname) + " where  t_id=@tid";
                        DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@tid", tid));
                        if (!(d.Rows.Count < 1))
                        {
                            // issys is compared as text, so only a value that renders as '1'
                            // blocks deletion.
                            if (d.Rows[0]["issys"].ToString() == "1") { 
                                throw (new Exception("系统拖拽编程标签 无法删除!"));
                            
                            }
                        
                        }
            // Deletes the page's file and row, plus its lines and blocks, when the row is a temp
            // record or owned by the current user; a tid of 'allrec' takes del_a_ascx_tm's bulk
            // path over all of the user's ascx pages instead.
            del_a_ascx_tm(tid);
            // Uses the same temp-or-owner condition as the single-record delete inside
            // del_a_ascx_tm, so it removes only a row that the call above left in place.
            string rnd_ssq = "delete from  " + Pre + (this.tbname) + " where t_id=@tid and  (is_temp_for_edit=1 or uid=@uid)";
                         DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq, welvozaDbParameter.make("@tid", tid ?? ""), welvozaDbParameter.make("@uid", Current_UserName() ?? ""));

        }

        /*根据 pageid 获取 主块 sub_id */
        public string get_main_code_sub_id(string pageid)
        {
            // The main block is recognised by its fixed sub_type together with parent_ul_id '0',
            // which places it at the top of the page rather than inside another block.
            string sql = "Select sub_id,sub_type From " + Pre + (this.tbname2) + " where sub_type='$_code_link_holder$maincode' and parent_ul_id='0' and parent_page_id=@pageid";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@pageid", pageid));
            // Returns 'none' when the page has no main block; if several rows match, only the
            // first returned row is used.
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["sub_id"].ToString();
            }
            return res;

        }


        /*根据 pageid 获取 事件函数 送检测用 sub_id */
        public string[][] get_event_subs_sub_ids(string pageid)
        {
            // Finds top-level blocks whose sub_type contains the event-call marker. The sub_type
            // is split on '~', and parts 1 and 2 are returned alongside the sub_id, so a sub_type
            // of 'x~a~b' yields {sub_id, 'a', 'b'}.
            string sql = "Select sub_id,sub_type From " + Pre + (this.tbname2) + " where sub_type like '%$_code_link_holder$event_sub_call_code%' and parent_ul_id='0' and parent_page_id=@pageid";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@pageid", pageid));
            // Stays null, not an empty array, when the page has no matching blocks, so callers
            // must test for null before indexing.
            string[][] res = null;
            if (d.Rows.Count != 0)
            {
                res = new string[d.Rows.Count][];
                string s_id = "none";
                for (int i = 0; i < d.Rows.Count; i++)
                {
                    s_id = d.Rows[i]["sub_id"].ToString();
                    string sub_type = d.Rows[i]["sub_type"].ToString();
                    // Each matching sub_type must contain at least two '~' separators, because
                    // parts 1 and 2 are read without a length check.
                    string[] s_sps = sub_type.Split(new char[] { '~' });
                    res[i] = new string[3];
                    res[i][0] = s_id;
                    res[i][1] = s_sps[1];
                    res[i][2] = s_sps[2];
                }


            }
            return res;

        }





        /*根据 main块 sub_id 获取 main块 第一个代码行*/
        public string get_main_code_first_codeline_id(string main_code_subid)
        {
            // The head line of the main block has that block as p_sub, no previous line ('0') and
            // stored depth 0. The list pattern carries no % wildcard, so it targets the list
            // '0,<sub_id>' of a block sitting directly under the root.
            DbParameter[] parameters = {
					welvozaDbParameter.make("@p_sub", welvoza_dbtype.NVarChar, 4000),
                    welvozaDbParameter.make("@p_sub_list", welvoza_dbtype.NVarChar, 4000)
             };
            parameters[0].Value = main_code_subid ?? "";
            // This value has no null guard: a null id produces the pattern '0,'.
            parameters[1].Value = "0," + main_code_subid;
            string sql = "Select code_line_id From " + Pre + (this.tbname1) + " where p_sub=@p_sub and p_sub_list like @p_sub_list and pre_code_line_id='0' and cdeepth=0";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, parameters);
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["code_line_id"].ToString();
            }
            return res;

        }







        /*根据 code_line_id 获取代码行类型   normal */
        public string get_codeline_type(string id)
        {
            // Like the other single-column getters that follow, reads one field of one code line
            // and returns the string 'none' when the id has no row, so callers must test for that
            // sentinel rather than for null or empty.
            string sql = "Select code_type From " + Pre + (this.tbname1) + " where code_line_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["code_type"].ToString();
            }
            return res;

        }


        /*获取代码行下一行id*/
        public string get_next_code_line_id(string id)
        {
            // A stored '0' marks the last line of a chain, and del_eprog_codeline tests for that
            // value; this is distinct from 'none', which means the id itself was not found.
            string sql = "Select next_code_line_id From " + Pre + (this.tbname1) + " where code_line_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["next_code_line_id"].ToString();
            }
            return res;

        }



        /* 获取代码行函数选择编码 */
        public string get_code_func(string id)
        {
                        string sql = "Select code_func From " + Pre + (this.tbname1) + " where code_line_id=@id";
                        DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
                        string res = "none";
                        if (!(d.Rows.Count < 1))
                        {
                            res = d.Rows[0]["code_func"].ToString();
                        }
                        return res;

        }


        /* 获取控件自定义UI界面 */
        public string get_ui_html(string id)
        {

            // Reads the page table rather than the line table, and returns an empty string instead
            // of 'none' when the page is missing.
            string sql = "Select editting_ui_html From " + Pre + (this.tbname) + " where t_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "";
            if (!(d.Rows.Count < 1))
            {
                res =  d.Rows[0]["editting_ui_html"].ToString() ;
            }
            return res;

        }
        /* 获取代码行子节点预留参数json*/
        public string get_code_func_params(string id)
        {

            // Returns the whole JSON text last written for this line by
            // update_eprog_codeline_params.
            string sql = "Select code_func_params From " + Pre + (this.tbname1) + " where code_line_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["code_func_params"].ToString();
            }
            return res;

        }

        /* 根据 IF_ELSE_代码行ID 获取它下属真子节点 sub_id*/
        public string get_ifelse_y_subid(string id)
        {

            // Returns the true-branch block id that add_eprog_codeline stored from main_zi_ulid_y
            // when it inserted an ifelse_t line.
            string sql = "Select code_struct_sub_if_true_id From " + Pre + (this.tbname1) + " where code_line_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["code_struct_sub_if_true_id"].ToString();
            }
            return res;

        }


        /* 根据 IF_ELSE_代码行ID 获取它下属假子节点 sub_id*/
        public string get_ifelse_n_subid(string id)
        {

            // False-branch counterpart, holding the id stored from main_zi_ulid_n.
            string sql = "Select code_struct_sub_if_false_id From " + Pre + (this.tbname1) + " where code_line_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["code_struct_sub_if_false_id"].ToString();
            }
            return res;

        }
        /* 根据 循环体代码行ID 获取它下属子节点 sub_id*/
        public string get_for_subid(string id)
        {

            // Loop body block id, stored from main_zi_ulid when a for_t line was inserted.
            string sql = "Select code_struct_sub_mainid From " + Pre + (this.tbname1) + " where code_line_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["code_struct_sub_mainid"].ToString();
            }
            return res;

        }




/*根据   判断那拉 代码行ID,获得他的真子节点 第一个代码行,用于渲染编辑器UI */
        public string get_ifelse_y_sub_first_codeline_id(string ifelse_codeline_id)
        {
            // Resolves the branch block, then reads its depth and ancestry to rebuild the
            // p_sub_list carried by its lines. Lines in a block store the block's parent_ul
            // followed by the block id, so block 'T' with parent_ul '0,M' gives '0,M,T'.
            string id = get_ifelse_y_subid(ifelse_codeline_id);
            string sql = "Select deepth,parent_ul From " + Pre + (this.tbname2) + " where sub_id=@id";
            DataTable dp = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string p_sublist = "";
            string p_dp = "";
            if (!(dp.Rows.Count < 1))
            {
                p_dp = dp.Rows[0]["deepth"].ToString();
                p_sublist = dp.Rows[0]["parent_ul"].ToString()+","+id;
            }

            DbParameter[] parameters = {
					welvozaDbParameter.make("@p_sub", welvoza_dbtype.NVarChar, 4000),
                    welvozaDbParameter.make("@p_sub_list", welvoza_dbtype.NVarChar, 4000)
             };
            parameters[0].Value = id;
            parameters[1].Value = p_sublist;
             // The head line of the branch has no previous line and a cdeepth equal to the block's
             // deepth. A block stores its owner's 1-based editor depth while lines store a 0-based
             // depth, so an owner at editor depth 1 (stored 0) has a block at deepth 1 whose lines
             // are stored at 1.
             sql = "Select code_line_id From " + Pre + (this.tbname1) + " where p_sub=@p_sub and p_sub_list like @p_sub_list and pre_code_line_id='0' and cdeepth=" + p_dp + "";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, parameters);
            // Returns '0' rather than 'none' when the branch holds no head line, matching the '0'
            // that ends a linked chain.
            string res = "0";
            
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["code_line_id"].ToString();
            }
            return res;

        }


        /*根据   判断逻辑 代码行ID,获得他的假子节点 第一个代码行,用于渲染编辑器UI */
        public string get_ifelse_n_sub_first_codeline_id(string ifelse_codeline_id)
        {
            // Same two-step lookup as the true-branch version, driven by the false-branch block
            // id.
            string id = get_ifelse_n_subid(ifelse_codeline_id);
            string sql = "Select deepth,parent_ul From " + Pre + (this.tbname2) + " where sub_id=@id";
            DataTable dp = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string p_sublist = "";
            string p_dp = "";
            if (!(dp.Rows.Count < 1))
            {
                p_dp = dp.Rows[0]["deepth"].ToString();
                p_sublist = dp.Rows[0]["parent_ul"].ToString() + "," + id;
            }

            DbParameter[] parameters = {
					welvozaDbParameter.make("@p_sub", welvoza_dbtype.NVarChar, 4000),
                    welvozaDbParameter.make("@p_sub_list", welvoza_dbtype.NVarChar, 4000)
             };
            parameters[0].Value = id;
            parameters[1].Value = p_sublist;
             sql = "Select code_line_id From " + Pre + (this.tbname1) + " where p_sub=@p_sub and p_sub_list like @p_sub_list and pre_code_line_id='0' and cdeepth=" + p_dp + "";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, parameters);
            string res = "0";

            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["code_line_id"].ToString();
            }
            return res;

        }


        /*根据   循环体 代码行ID,获得他的 子行 第一个代码行,用于渲染编辑器UI */
        public string get_for_struct_sub_first_codeline_id(string fortype_codeline_id)
        {
            // Same two-step lookup, applied to the single body block of a loop line.
            string id = get_for_subid(fortype_codeline_id);
            string sql = "Select deepth,parent_ul From " + Pre + (this.tbname2) + " where sub_id=@id";
            DataTable dp = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string p_sublist = "";
            string p_dp = "";
            if (!(dp.Rows.Count < 1))
            {
                p_dp = dp.Rows[0]["deepth"].ToString();
                p_sublist = dp.Rows[0]["parent_ul"].ToString() + "," + id;
            }

            DbParameter[] parameters = {
					welvozaDbParameter.make("@p_sub", welvoza_dbtype.NVarChar, 4000),
                    welvozaDbParameter.make("@p_sub_list", welvoza_dbtype.NVarChar, 4000)
             };
            parameters[0].Value = id;
            parameters[1].Value = p_sublist;
            sql = "Select code_line_id From " + Pre + (this.tbname1) + " where p_sub=@p_sub and p_sub_list like @p_sub_list and pre_code_line_id='0' and cdeepth=" + p_dp + "";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, parameters);
            string res = "0";

            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["code_line_id"].ToString();
            }
            return res;

        }


/* 根据   判断那拉 代码行ID,获得他的真子节点 的 编辑器标签名称,用于渲染编辑器UI (sub_type) */
        public string get_ifelse_y_sub_compiled_holder_name(string ifelse_codeline_id)
        {

             // 保存真子节点ID
            string id = get_ifelse_y_subid(ifelse_codeline_id);
            // sub_type is the holder tag given when the block was created,
            // '$_code_link_holder$iftrue_struct' for a true branch; returns 'none' if the block
            // row is missing.
            string sql = "Select sub_type From " + Pre + (this.tbname2) + " where sub_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["sub_type"].ToString();
            }
            return res;

        }

        /* 根据   判断那拉 代码行ID,获得他的假子节点 的 编辑器标签名称,用于渲染编辑器UI (sub_type) */
        public string get_ifelse_n_sub_compiled_holder_name(string ifelse_codeline_id)
        {
            string id = get_ifelse_n_subid(ifelse_codeline_id);
            // For the false branch, add_eprog_codeline writes the tag
            // '$_code_link_holder$iffalse_struct'.
            string sql = "Select sub_type From " + Pre + (this.tbname2) + " where sub_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["sub_type"].ToString();
            }
            return res;

        }
        /* 根据   循环体 代码行ID,获得他的 子行 的 编辑器标签名称,用于渲染编辑器UI (sub_type) */
        public string get_for_sub_compiled_holder_name(string fortype_codeline_id)
        {
            string id = get_for_subid(fortype_codeline_id);
            // Loop body blocks carry the tag '$_code_link_holder$for_t_struct' as written by
            // add_eprog_codeline.
            string sql = "Select sub_type From " + Pre + (this.tbname2) + " where sub_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["sub_type"].ToString();
            }
            return res;

        }





        /* 根据   判断那拉 代码行ID,获得他的 父块的 沿途列表 p_sub_list 源代码 */
        public string get_codeline_p_sub_list(string id)
        {
                        // p_sub_list is the comma-separated chain of enclosing block ids, each new
                        // level appended at the end, so its last element is the block that
                        // directly holds the line.
                        string sql = "Select p_sub_list From " + Pre + (this.tbname1) + " where code_line_id=@id";
                        DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
                        string res = "none";
                        if (!(d.Rows.Count < 1))
                        {
                            res = d.Rows[0]["p_sub_list"].ToString();
                        }
                        return res;

        }



        /* 根据   判断那拉 代码行ID,获得他的 父块的 p_sub */
        public string get_codeline_p_sub(string id)
        {
            // p_sub is that last element alone: the block that directly holds the line.
            string sql = "Select p_sub From " + Pre + (this.tbname1) + " where code_line_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            string res = "none";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["p_sub"].ToString();
            }
            return res;

        }








        //通过一些签名,识别当前编译 是否为 新编译
        public string is_have_page_name(string id)
        {
            // Maps the publish flag to the answer save_it needs. A temp record (is_temp_for_edit
            // '1') or a missing row returns '0', meaning not yet published, and any other stored
            // value returns '1'.
            string sql = "Select is_temp_for_edit From " + Pre + (this.tbname) + " where t_id=@id";
            DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", id));
            // Defaulting to '1' makes an unknown t_id look like an unpublished temp record.
            string res = "1";
            if (!(d.Rows.Count < 1))
            {
                res = d.Rows[0]["is_temp_for_edit"].ToString();
            }
            if (res == "1") { return "0"; } else { return "1"; }

        }



        
        //保存页面代码
        public string save_it(string id,string name,string ph, string labelout)
        {
            // name, ph and labelout must be non-null, because Trim and EndsWith are called on them
            // directly.
            name = name.Trim();
            // The publish state is read before any update, and at the end it decides whether this
            // save also publishes the record.
            string status = is_have_page_name(id);
            labelout = labelout.Trim();
            //result 1 itis ok, 2->uri_1, 3-> label_2
            DbParameter[] parameters_sl = {
					welvozaDbParameter.make("@pathout", welvoza_dbtype.NVarChar, 200),
                    welvozaDbParameter.make("@labelout", welvoza_dbtype.NVarChar, 200),
                    welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar, 200)

             };
                       // Output paths are stored with a '.page' suffix, so 'home' becomes
                       // 'home.page' while 'home.page' is kept as is. The clash checks below
                       // compare against this suffixed form.
                       if (!ph.EndsWith(".page")) { ph = ph + ".page"; }
                       parameters_sl[0].Value = ph;
                       parameters_sl[1].Value = labelout;
                       parameters_sl[2].Value = id;
                //验证是否与其他已发布的页重复
                string sql = "Select is_temp_for_edit From " + Pre + (this.tbname) + " where is_temp_for_edit=0 and pathout=@pathout and t_id<>@id";
                // A path clash counts only against published records (is_temp_for_edit = 0) other
                // than this one, so re-saving a record under its own path passes. A clash returns
                // '2' before anything is written.
                DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, welvozaDbParameter.make("@pathout", ph), welvozaDbParameter.make("@id", id ?? ""));
                if (!(d.Rows.Count < 1))
                {
                    return "2";
                }
                // The display label follows the same rule and returns '3'. The path check runs
                // first, so a record that clashes on both gets '2'.
                sql = "Select is_temp_for_edit From " + Pre + (this.tbname) + " where is_temp_for_edit=0 and labelout=@labelout and t_id<>@id";
                DataTable d1 = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, welvozaDbParameter.make("@labelout", labelout), welvozaDbParameter.make("@id", id ?? ""));
                if (!(d1.Rows.Count < 1))
                {
                    return "3";
                }
                        // Once both checks pass, path and label are written for temp and published
                        // records alike.
                        sql = "Update " + Pre + (this.tbname) + " set pathout=@pathout,labelout=@labelout where t_id=@id";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters_sl);
                
            // Only an unpublished record is flipped to published here, and it also takes the
            // trimmed name. _is_res is spliced into the SQL as the literal 0.
            if (status == "0")
            {
                
                //这一部分已经经过了被 debug modle. 新 创建的 函数页(ascx) , 直接 立 即 发 布 到 ascx 并 可 用.
                string _is_res = "0";
                DbParameter[] parameters = {
                    welvozaDbParameter.make("@page_or_ascx_or_codelib_name", welvoza_dbtype.NVarChar, 200),
                    welvozaDbParameter.make("@pathout", welvoza_dbtype.NVarChar, 200),
					welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar, 200)
             };
                parameters[2].Value = id;
                parameters[0].Value = name;
                parameters[1].Value = ph;

                sql = "Update " + Pre + (this.tbname) + " set is_temp_for_edit=" + _is_res + ",page_or_ascx_or_codelib_name=@page_or_ascx_or_codelib_name,pathout=@pathout where t_id=@id";
                DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
            }
            // The timestamp is touched on every successful save, whether or not this save
            // published the record.
            update_eprog_change_time(id);
            return "1";

        }


        //保存页面cs文件名
        public string save_cs_filename(string id, string name)
        {
            // Applies the same '.page' suffix rule as save_it. The stored cs_filename is the path
            // that del_a_ascx_tm later hands to file_rw.delete_a_file.
            if (!name.EndsWith(".page"))
            {
                name = name + ".page";
            }


            DbParameter[] parameters = {
                    welvozaDbParameter.make("@cs_filename", welvoza_dbtype.NVarChar, 200),
					welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar, 200)
             };
                        parameters[1].Value = id;
                        parameters[0].Value = name;

                        String sql = "Update " + Pre + (this.tbname) + " set cs_filename=@cs_filename where t_id=@id";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
             // Returns '1' whether or not a row matched the id.
             return "1";

        }




        //更新最后修改时间
        public void update_eprog_change_time(string pageid)
        {

                        //更新修改时间
                        DbParameter[] parameters_last_time = {
                    welvozaDbParameter.make("@last_change_time", welvoza_dbtype.datetime_t,8),
					welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar, 200)

             };
            // Uses the server's local clock, DateTime.Now, for last_change_time.
            parameters_last_time[1].Value = pageid;
            parameters_last_time[0].Value = System.DateTime.Now;
                        String sql = "Update " + Pre + (this.tbname) + " set last_change_time=@last_change_time where t_id=@id";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters_last_time);

        }



        //接收编程界面传来的代码行参数json 的 存储
        public string update_eprog_codeline_params(string id, string pm)
        {

                        // The ntext parameter is sized to pm.Length, so pm must be non-null; the
                        // value replaces the line's whole code_func_params.
                        DbParameter[] parameters = {
                    welvozaDbParameter.make("@code_func_params", welvoza_dbtype.ntext,pm.Length),
					welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar, 200)

             };
            parameters[1].Value = id;
            parameters[0].Value = pm;
                        String sql = "Update " + Pre + (this.tbname1) + " set code_func_params=@code_func_params where code_line_id=@id";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);

            return "1";

        }


        //获取web访问者的ip
        public string get_visut_IP()
        {
                        // Depends on HttpContext.Current, so it works only while a web request is
                        // being handled; outside one, Current is null and this access throws.
                        System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;
            string ip;
            if (request.ServerVariables["HTTP_X_FORWARDED_FOR"] != "")
                ip = request.ServerVariables["REMOTE_ADDR"];
            else
                ip = request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            // Whichever server variable was chosen above, a null or empty result falls back to
            // UserHostAddress.
            if (ip == null || ip == "")
                ip = request.UserHostAddress;
            return ip;
        }


        //获取 web 访问者的 username
        public string Current_UserName()
        {
            // Exceptions while reading Current.UserName are swallowed, so a failure there or an
            // empty name leads to the visitor's address being used as the uid. Records created by
            // anonymous visitors are therefore owned by that address string.
            try
            {
                if ((Current.UserName != null) && (Current.UserName != ""))
                {

                    return Current.UserName;
                }

            }
            catch { }
            return get_visut_IP();
            
        }

        //获取 web 是否为登录的用户
        public string is_logined()
        {
            // Returns '1' or '0' as text because get_ascx_tm_list splices the result straight into
            // its SQL.
            try
            {
                if ((Current.UserName != null) && (Current.UserName != ""))
                {
                    return "1";

                }

            }
            catch { }
            return "0";
        }



        //获取 web 访问者的 函数标签列表
        public string get_ascx_tm_list()
        {

                        // The clause (is_temp_for_edit=1 or 0=flag) switches on login. When logged
                        // in the flag is 1, so 0=1 is false and only temp records show; when
                        // anonymous the flag is 0, so 0=0 is true and every ascx record of that
                        // uid shows. Results are sorted newest first by addtime.
                        String sql = "Select t_id,page_type,is_temp_for_edit,page_or_ascx_or_codelib_name,addtime From " + Pre + (this.tbname) + " where page_type='ascx' and (is_temp_for_edit=1 or 0=" + is_logined() + ") and uid=@uid order by addtime desc";
            DataTable dt = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@uid", Current_UserName()));
            string _res = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // Each row becomes an <ls> element with t_id and addtime, each given as both
                // attribute and text. Elements are concatenated without an enclosing root, and no
                // rows yield ''.
                _res = _res + "<ls>";
                _res = _res+"<t_id data=\""+dt.Rows[i]["t_id"].ToString()+"\">";
                _res = _res + dt.Rows[i]["t_id"].ToString();
                _res = _res + "</t_id>";
                _res = _res + "<addtime data=\"" + dt.Rows[i]["addtime"].ToString() + "\">";
                _res = _res + dt.Rows[i]["addtime"].ToString();
                _res = _res + "</addtime>";


                _res = _res + "</ls>";
            }
            return _res;

        }
        








        //删除函数库中的某一个或全部
        public string del_a_ascx_tm(string pageid)
        {
            // 'allrec' is a reserved pageid meaning every ascx record owned by the current uid;
            // any other value targets a single record.
            if (pageid == "allrec")
            {
                //删除全部函数库
                string sql_import = "Select t_id,cs_filename From " + Pre + tbname + " where page_type='ascx' and ( uid=@uid)";
                                DataTable dticm = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql_import, str_param("@uid", Current_UserName()));
                                
                                for (int j = 0; j < dticm.Rows.Count; j++) //递归批量执行 SQL
                                {
                                    var tidd = dticm.Rows[j]["t_id"].ToString();
                                    var fpath = dticm.Rows[j]["cs_filename"].ToString();

                                    // Each page's code lines and blocks are cleared while its t_id
                                    // is still at hand, before the page rows are removed in one
                                    // statement below.
                                    del_a_page_datas(tidd); //如果暂存页 则删除暂存页 的代码行, 如果是功能页,则删除暂存代码行和功能页 代码行
                                    
                                    var frw_ss = new WELVOZA.lib.comm.file_rw();
                                    // The file named by cs_filename is deleted for each page
                                    // before the page rows go, so the paths are read while the
                                    // rows still exist.
                                    frw_ss.delete_a_file(fpath);

                                }

                                // A single statement then removes all of the user's ascx rows,
                                // whatever their publish state.
                                string rnd_ssq = "delete from  " + Pre + tbname + " where  page_type='ascx' and  (uid=@uid)";
                                DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq, str_param("@uid", Current_UserName()));
                                
            }
            else
            {
                
                //删除单个函数库

                string sql_import = "Select t_id,cs_filename From " + Pre + tbname + " where t_id=@t_id and  (is_temp_for_edit=1 or uid=@uid)";
                // The select uses the same temp-or-owner condition as the delete below, so the
                // file is removed only for a record this user may delete; a temp record qualifies
                // whoever owns it.
                DataTable dticm = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql_import, welvozaDbParameter.make("@t_id", pageid ?? ""), welvozaDbParameter.make("@uid", Current_UserName() ?? ""));


                
                // File removal happens before the row delete and does not depend on whether that
                // delete succeeds.
                if (!(dticm.Rows.Count < 1))
                {
                    var fpath = dticm.Rows[0]["cs_filename"].ToString();
                    var frw_ss = new WELVOZA.lib.comm.file_rw();
                    frw_ss.delete_a_file(fpath);
                }

                DbParameter[] parameters = {
					welvozaDbParameter.make("@t_id", welvoza_dbtype.NVarChar, 4000),
                    welvozaDbParameter.make("@uid", welvoza_dbtype.NVarChar, 4000)
             };
                parameters[0].Value = pageid ?? "";
                parameters[1].Value = Current_UserName() ?? "";
                string rnd_ssq = "delete from  " + Pre + tbname + " where t_id=@t_id and  (is_temp_for_edit=1 or uid=@uid)";
                                // deleted counts the removed page rows. Lines and blocks are
                                // cleared only when a row was removed, so a record the user may
                                // not delete keeps its contents.
                                int deleted = DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq, parameters);


                // 清除  函数 页 底下所有 相关代码行(只在删除了本人的页时)
                if (deleted > 0)
                    del_a_page_datas(pageid);

            }




            // Returns '1' in both branches, whether or not anything was deleted.
            return "1";
        }


        //清除一个 暂存页(或者功能页)上面的 所有代码行记录,或者清除一个功能页(而不是暂存页)
        public void del_a_page_datas(string pageid)
        {
            // Removes every code line and then every block of the page, matched by parent_page_id;
            // the page row itself stays in place.
            string rnd_ssq = "delete from  " + Pre + tbname1 + " where parent_page_id=@pageid";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq, str_param("@pageid", pageid));
            
                        string rnd_ssq1 = "delete from  " + Pre + tbname2 + " where parent_page_id=@pageid";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq1, str_param("@pageid", pageid));
            
            
        }














        //保存eprog到记录
        public string save_a_ascx_all_eprog_html(string pageid, string phtml, string uihtml)
        {
                        // Both ntext parameters are sized from their text, so phtml and uihtml
                        // must be non-null; the two HTML blobs replace the stored ones in a single
                        // update.
                        DbParameter[] parameters = {
					welvozaDbParameter.make("@editting_eprog_html", welvoza_dbtype.ntext,phtml.Length),
                    welvozaDbParameter.make("@editting_ui_html", welvoza_dbtype.ntext,uihtml.Length),
                    welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar, 200)
             };

        
            parameters[0].Value = phtml;
            parameters[1].Value = uihtml;
            parameters[2].Value = pageid;

                        string sql = "Update " + Pre + (this.tbname) + " set editting_eprog_html=@editting_eprog_html,editting_ui_html=@editting_ui_html where t_id=@id";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
                        update_eprog_change_time(pageid);
                        return "1";
            
            
        }




        /******加载函数编辑器html 这里主要加载1+2 两种id *******/
        public string eprog_ascxLoad(string pageid)
        {
            // Builds an XML fragment for the editor: both HTML blobs in CDATA sections, then the
            // tid, path and label. An unknown pageid returns ''.
            string sql = "Select labelout,pathout,editting_eprog_html,editting_ui_html From " + Pre + tbname + " where t_id=@id";
            DataTable dt = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", pageid));
            string _res = "";
            if (!(dt.Rows.Count < 1))
            {
                _res = "<eprog_html><![CDATA["+dt.Rows[0]["editting_eprog_html"].ToString()+"]]></eprog_html>";
                _res = _res + "<ui_html><![CDATA[" + dt.Rows[0]["editting_ui_html"].ToString() + "]]></ui_html>";
                _res = _res + "<tid data=\"" + pageid+ "\">" + pageid + "</tid>";

                // Strips the '.page' suffix added on save for display. Replace removes every
                // occurrence, so 'home.page' becomes 'home'.
                _res = _res + "<pathout><![CDATA[" + dt.Rows[0]["pathout"].ToString().Replace(".page", "") + "]]></pathout>";
                //加载页面 内部 显示名
                _res = _res + "<labelout><![CDATA[" + dt.Rows[0]["labelout"].ToString() + "]]></labelout>";
            }
            return _res;

        }






        //生成一个函数编辑器记录
        public string add_eprog(string page_type, string page_or_ascx_or_codelib_name, int is_temp_for_edit)
        {

            // t_id from Public.getRndId is the key every other method uses. The numeric id column
            // gets Public.getNumeId's value, which is concatenated into the SQL.
            string tids = Public.getRndId(tbname, "t_id");
            int tidn = Public.getNumeId(tbname, "id");
            DbParameter[] parameters = {
					welvozaDbParameter.make("@t_id", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@page_type", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@page_or_ascx_or_codelib_name", welvoza_dbtype.NVarChar, 200),
                    welvozaDbParameter.make("@is_temp_for_edit", welvoza_dbtype.int_t,4),

                                        //更新修改时间
                    welvozaDbParameter.make("@dt", welvoza_dbtype.datetime_t,8),
                    welvozaDbParameter.make("@uid", welvoza_dbtype.NVarChar, 4000)

             };
            parameters[0].Value = tids;
            parameters[1].Value = page_type;
            parameters[2].Value = page_or_ascx_or_codelib_name;
            parameters[3].Value = is_temp_for_edit;
            parameters[4].Value = System.DateTime.Now;
            parameters[5].Value = Current_UserName() ?? "";

                        // addtime and last_change_time share the same @dt value. issys is written
                        // as 0, so del_page will not refuse this record.
                        string sql = "Insert Into " + Pre + (this.tbname) + "(id,t_id,page_type,page_or_ascx_or_codelib_name,is_temp_for_edit,addtime,last_change_time,uid,issys) values(" + tidn.ToString() + ",@t_id,@page_type,@page_or_ascx_or_codelib_name,@is_temp_for_edit,@dt,@dt,@uid,0)";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
        
            // Returns the new t_id so the caller can attach lines and blocks to the record.
            return tids;
        
        }
        
        
        
        
        
        //生成一个代码行记录
        public string add_eprog_codeline(string func, string pageid, string myid,string preid,string nextid,string p_sub,string p_sub_list,string p_line,string p_line_list, string cdeepth, string codeline_type, string main_zi_ulid, string main_zi_ulid_y, string main_zi_ulid_n, string t_preid, string t_preid_next_set, string t_nextid, string t_nextid_pre_set, string s_preid, string s_preid_next_set, string s_nextid, string s_nextid_pre_set, string s_cur_next_set, string s_cur_pre_set)
        {
            // 实际输入值 还是 正常的  str_int   前端的 cdeepth 仍然要+1 , 但  后端入库所有 cdeepth 需要 -1 下标起点为 0
            var org_main_li_deepth = cdeepth ;
            // The editor sends a 1-based depth and lines are stored 0-based, so '3' is stored as
            // 2. cdeepth must parse as an integer, or Int32.Parse throws before anything is
            // written.
            var cdeepth_0 = (Int32.Parse(cdeepth) - 1).ToString(); //每一个代码行 数据存储的时候都要cdeepth-1;


                                // p_sub_list and p_line_list size their ntext parameters by
                                // Length, so both must be non-null.
                                DbParameter[] parameters = {

                                    welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@code_type", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@code_struct_sub_mainid", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@code_struct_sub_if_true_id", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@code_struct_sub_if_false_id", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@parent_page_id", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@pre_code_line_id", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@next_code_line_id", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@p_sub", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@p_sub_list", welvoza_dbtype.ntext, p_sub_list.Length),
                                    welvozaDbParameter.make("@p_line", welvoza_dbtype.NVarChar,200),
                                    welvozaDbParameter.make("@p_line_list", welvoza_dbtype.ntext,p_line_list.Length),
                                    welvozaDbParameter.make("@cdeepth", welvoza_dbtype.int_t,4),
                                    welvozaDbParameter.make("@code_func", welvoza_dbtype.NVarChar,200)

                                    
             };
            
            parameters[0].Value = myid;
            parameters[1].Value = codeline_type;
            parameters[2].Value = main_zi_ulid;
            parameters[3].Value = main_zi_ulid_y;
            parameters[4].Value = main_zi_ulid_n;
            parameters[5].Value = pageid;
            parameters[6].Value = preid;
            parameters[7].Value = nextid;
            parameters[8].Value = p_sub;
            parameters[9].Value = p_sub_list;
            parameters[10].Value = p_line;

            parameters[11].Value = p_line_list;
            parameters[12].Value = Int32.Parse(cdeepth_0);
            parameters[13].Value = func;
            int tidn = Public.getNumeId(tbname1, "id");
                        string sql = "Insert Into " + Pre + (this.tbname1)+ "(id,code_line_id,code_type,code_struct_sub_mainid,code_struct_sub_if_true_id,code_struct_sub_if_false_id,parent_page_id,pre_code_line_id,next_code_line_id,p_sub,p_sub_list,p_line,p_line_list,cdeepth,code_func) values(" + tidn.ToString() + ",@code_line_id,@code_type,@code_struct_sub_mainid,@code_struct_sub_if_true_id,@code_struct_sub_if_false_id,@parent_page_id,@pre_code_line_id,@next_code_line_id,@p_sub,@p_sub_list,@p_line,@p_line_list,@cdeepth,@code_func)";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);

                        //根据子节点类别 归纳 创建子节点相关 父块参考信息,写入数据库  if_true_xxxxx  if_false_xxxx  ascx1_id ,itis so easy
                        var cur_code_line_dp = Int32.Parse(org_main_li_deepth).ToString(); // 根据代码块 记录的 dp 给准确的 真假子节点 计算出  深度。
                                                                           // 注意 因为页面上面代码行 列表 中 缩进的  1 2 3 为int,right? 依次递增的

                        if (codeline_type == "ifelse_t") {
                            // An if line gets two blocks. Each takes the owner's p_sub and
                            // p_sub_list as its parent, myid as parent_codeline_id, and
                            // p_line_list plus myid as parent_codeline_list; with p_line_list '0'
                            // and myid 'L' that list is '0,L'.
                            this.add_eprog_sub(pageid,main_zi_ulid_y,p_sub,p_sub_list, myid, p_line_list + "," + myid, cur_code_line_dp,"$_code_link_holder$iftrue_struct","line_struct");
                            this.add_eprog_sub(pageid, main_zi_ulid_n, p_sub, p_sub_list, myid, p_line_list + "," + myid, cur_code_line_dp, "$_code_link_holder$iffalse_struct", "line_struct");
                        
                        }
                        
                        /* if 循环体==for类型  */
                        if (codeline_type == "for_t")
                        {
                            // A loop line gets one body block built the same way; any other
                            // codeline_type creates no block.
                            this.add_eprog_sub(pageid, main_zi_ulid, p_sub, p_sub_list, myid, p_line_list + "," + myid, cur_code_line_dp, "$_code_link_holder$for_t_struct", "line_struct");

                        }
                        
                        
                        // 本方法调用之后才开始记录位置顺序 (只有位置顺序经过规范才能 挪动一个块之后 保证块sub还原 不乱码 )
          this.update_pre_next_id_set(myid, t_preid, t_preid_next_set, t_nextid, t_nextid_pre_set, s_preid, s_preid_next_set, s_nextid, s_nextid_pre_set, s_cur_next_set, s_cur_pre_set);
            //更新修改时间
            this.update_eprog_change_time(pageid);
                        return "1";

        }




        //保存代码行位置信息
        public string edit_eprog_codeline_pos(string myid,  string preid, string nextid,string p_sub,string p_sub_list, string p_line, string p_line_list,string cdeepth, string t_preid, string t_preid_next_set, string t_nextid, string t_nextid_pre_set, string s_preid, string s_preid_next_set, string s_nextid, string s_nextid_pre_set, string s_cur_next_set, string s_cur_pre_set)
        {
                        // pageid stays '' and the old depth stays '-1' when myid has no row. Both
                        // must be read before the update below overwrites cdeepth, because the
                        // child rewrite searches for blocks by the old depth.
                        string pageid = "";
                        string sql = "Select cdeepth,parent_page_id From " + Pre +tbname1 + " where code_line_id=@id";
                       
                        DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", myid));
                        string org_li_deepth = "-1";
                        if (!(d.Rows.Count < 1))
                        {
                            pageid = d.Rows[0]["parent_page_id"].ToString();
                            org_li_deepth = d.Rows[0]["cdeepth"].ToString();
                        }
            
            
                        //实际输入值 还是 正常的  str_int   前端的 cdeepth 仍然要+1 , 但  后端入库所有 cdeepth 需要 -1 , 下标起点为 0
                        cdeepth = (Int32.Parse(cdeepth) - 1).ToString(); //每一个代码行 数据存储的时候都要cdeepth-1;
            
                        DbParameter[] parameters = {
                    welvozaDbParameter.make("@pre_code_line_id", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@next_code_line_id", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@p_sub", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@p_sub_list", welvoza_dbtype.ntext,p_sub_list.Length),
                    welvozaDbParameter.make("@p_line", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@p_line_list", welvoza_dbtype.ntext, p_line_list.Length),
                    welvozaDbParameter.make("@cdeepth", welvoza_dbtype.int_t,4),
					welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,200)
             };
            

            parameters[7].Value = myid;
            parameters[0].Value = preid;
            parameters[1].Value = nextid;
            parameters[2].Value = p_sub;
            parameters[3].Value = p_sub_list;
            parameters[4].Value = p_line;
            parameters[5].Value = p_line_list;
            parameters[6].Value = Int32.Parse(cdeepth);
            
        
                         // Rewrites the line's links, ancestry and 0-based depth in a single
                         // statement; a missing myid updates nothing.
                         sql = "Update  " + Pre + tbname1 + " set pre_code_line_id=@pre_code_line_id,next_code_line_id=@next_code_line_id,p_sub=@p_sub,p_sub_list=@p_sub_list,p_line=@p_line,p_line_list=@p_line_list,cdeepth=@cdeepth  where code_line_id=@code_line_id";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);


            //处理子节点依附关系
            this.update_childnodes_pos_set(org_li_deepth, cdeepth, myid, p_sub, p_sub_list, p_line, p_line_list);
            //更新相关节点 还原 前 next pre id  sets
            this.update_pre_next_id_set(myid, t_preid,t_preid_next_set, t_nextid, t_nextid_pre_set,s_preid,s_preid_next_set,s_nextid,s_nextid_pre_set,s_cur_next_set,s_cur_pre_set);
            //更新修改时间 为指定编程界面
                        this.update_eprog_change_time(pageid);
            
                        return "1";
        }
        //更新相关节点 还原 前  next pre id  sets
        public void update_pre_next_id_set(string myid, string t_preid, string t_preid_next_set, string t_nextid, string t_nextid_pre_set, string s_preid, string s_preid_next_set, string s_nextid, string s_nextid_pre_set, string s_cur_next_set, string s_cur_pre_set)
        {
                        // Each of the six blocks below issues its own update and is skipped when
                        // its value is '-1' or empty. t_preid and s_preid receive a new
                        // next_code_line_id, t_nextid and s_nextid a new pre_code_line_id, and
                        // myid both. For example, s_preid 'A' with s_preid_next_set 'C' sets A's
                        // next to C.
                        if (t_preid != "-1" && t_preid_next_set != "-1" && t_preid_next_set != "")
                        {
                            DbParameter[] parameters = {
                                    
                                    welvozaDbParameter.make("@next_code_line_id", welvoza_dbtype.NVarChar,200),
                                            
                                    welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,200)
             
                                };
                            parameters[1].Value = t_preid;
                            parameters[0].Value = t_preid_next_set;
                        
        
                                        string sql = "Update " + Pre + (this.tbname1) + " set next_code_line_id=@next_code_line_id where code_line_id=@code_line_id";
                                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
            

                        }


            //BB 输出去,注意这里  为何不用 elseif   是因为这是一个关联顺序还原write. elseif单一化了 无法发挥多种情况均有可能的表达预期效果.


                        if (t_nextid != "-1" && t_nextid_pre_set != "-1" && t_nextid_pre_set !="")
                        {
                            DbParameter[] parameters = {
                                    
                                    welvozaDbParameter.make("@pre_code_line_id", welvoza_dbtype.NVarChar,200),
                                            
                                    welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,200)
             
                                };
                            parameters[1].Value = t_nextid;
                            parameters[0].Value = t_nextid_pre_set;
                        
        
                                        string sql = "Update " + Pre + (this.tbname1) + " set pre_code_line_id=@pre_code_line_id where code_line_id=@code_line_id";
                                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
            

                        }



                        // Same rule as the t_preid block, applied to s_preid and its next link.
                        if (s_preid != "-1" && s_preid_next_set != "-1" && s_preid_next_set !="")
                        {
                            DbParameter[] parameters = {
                                    
                                    welvozaDbParameter.make("@next_code_line_id", welvoza_dbtype.NVarChar,200),
                                            
                                    welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,200)
             
                                };
                            parameters[1].Value = s_preid;
                            parameters[0].Value = s_preid_next_set;
                        
        
                                        string sql = "Update " + Pre + (this.tbname1) + " set next_code_line_id=@next_code_line_id where code_line_id=@code_line_id";
                                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
            

                        }


                        // Same rule as the t_nextid block, applied to s_nextid and its previous
                        // link.
                        if (s_nextid != "-1" && s_nextid_pre_set != "-1" && s_nextid_pre_set !="")
                        {
                            DbParameter[] parameters = {
                                    
                                    welvozaDbParameter.make("@pre_code_line_id", welvoza_dbtype.NVarChar,200),
                                            
                                    welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,200)
             
                                };
                            parameters[1].Value = s_nextid;
                            parameters[0].Value = s_nextid_pre_set;
                        
        
                                        string sql = "Update " + Pre + (this.tbname1) + " set pre_code_line_id=@pre_code_line_id where code_line_id=@code_line_id";
                                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
            

                        }


                        // The last two blocks patch the inserted or moved line itself, and they
                        // require a non-empty myid instead of checking an id against '-1'.
                        if (s_cur_next_set != "-1" && myid != "" && s_cur_next_set !="")
                        {
                            DbParameter[] parameters = {
                                    
                                    welvozaDbParameter.make("@next_code_line_id", welvoza_dbtype.NVarChar,200),
                                            
                                    welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,200)
             
                                };
                            parameters[1].Value = myid;
                            parameters[0].Value = s_cur_next_set;
                        
        
                                        string sql = "Update " + Pre + (this.tbname1) + " set next_code_line_id=@next_code_line_id where code_line_id=@code_line_id";
                                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
            

                        }


                        if (s_cur_pre_set != "-1" && myid != "" && s_cur_pre_set !="")
                        {
                            DbParameter[] parameters = {
                                    
                                    welvozaDbParameter.make("@pre_code_line_id", welvoza_dbtype.NVarChar,200),
                                            
                                    welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,200)
             
                                };
                            parameters[1].Value = myid;
                            parameters[0].Value = s_cur_pre_set;
                        
        
                                        string sql = "Update " + Pre + (this.tbname1) + " set pre_code_line_id=@pre_code_line_id where code_line_id=@code_line_id";
                                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
            

                        }
            
            
            
        
        }


        /*if 代码行 编程位置 缩进关系变换 ,记录数据包中  子节点 管理树 描述 的 相关 的 几个信息比如  归属链 父块 ID，父块层次号deepth,归属链 代码行ID   */

        public void update_childnodes_pos_set(string org_li_deepth,string cdeepth,  string myid, string p_sub, string p_sub_list, string p_line, string p_line_list)
        {

            //代码行li 层次比程序块 指示的层次大1
                        String s_sps = "-1";
                        // A block's deepth is its owner line's stored depth plus one, so a line
                        // stored at depth 1 owns blocks at deepth 2. s_sps is that old block depth
                        // and ss_sps the new one.
                        s_sps = (Int32.Parse(org_li_deepth) + 1).ToString();
            
            // 这个深度是 块 子节点 应该 指示的 数据库的真实的层次信息;
                        int ss_sps = Int32.Parse(cdeepth) + 1;
            
                         // Selects the blocks the line owns directly: parent_codeline_list
                         // contains myid and deepth equals the old block depth. Deeper descendants
                         // are reached through the recursion below.
                         string sql = "Select parent_ul,parent_codeline_id,parent_codeline_list,parent_ul_id,deepth,sub_id From " + Pre + (this.tbname2) + " where parent_codeline_list like @myid and deepth=" + s_sps + "";
                        DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@myid", "%" + myid + "%"));
                        for (int i = 0; i < d.Rows.Count; i++)
                        {
                            DbParameter[] parameters = { 

                        welvozaDbParameter.make("@parent_ul", welvoza_dbtype.ntext,p_sub_list.Length),
                        welvozaDbParameter.make("@parent_codeline_id", welvoza_dbtype.NVarChar,200),
                        welvozaDbParameter.make("@parent_codeline_list", welvoza_dbtype.ntext,(p_line_list+","+myid).Length),
                        welvozaDbParameter.make("@parent_ul_id", welvoza_dbtype.NVarChar,200),
                        welvozaDbParameter.make("@deepth", welvoza_dbtype.int_t,4),
                                                               welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar,200)
             };
                            // Each block is re-parented under the line's new position: parent_ul
                            // becomes the line's p_sub_list, parent_ul_id its p_sub, and
                            // parent_codeline_list its p_line_list plus myid.
                            parameters[5].Value = d.Rows[i]["sub_id"].ToString();
                            parameters[0].Value = p_sub_list;
                            parameters[1].Value = myid;
                            // 层次天真的以为子节点 之深度  必须="父块深度+1"
                            parameters[2].Value = p_line_list+","+myid;
                             //parent_ul_id
                            parameters[3].Value = p_sub;
                            parameters[4].Value = ss_sps;
                        
                                                        string sql_ 	 = "Update " + Pre + (this.tbname2) + " set parent_ul=@parent_ul,parent_codeline_id=@parent_codeline_id,parent_codeline_list=@parent_codeline_list,parent_ul_id=@parent_ul_id,deepth=@deepth where sub_id=@id";
                                                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql_, parameters);



                                                        // Lines inside the block are found by a p_sub_list
                                                        // containing the block id and a cdeepth equal to the
                                                        // old block depth, because a block's lines are
                                                        // stored at the block's own deepth.
                                                        string sql_11 = "Select code_line_id,pre_code_line_id,next_code_line_id,p_sub,p_sub_list,p_line,p_line_list,cdeepth From " + Pre + (this.tbname1) + " where p_sub_list like @sub_id and cdeepth=" + s_sps + "";
                                                        DataTable d11 = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql_11, str_param("@sub_id", "%" + d.Rows[i]["sub_id"].ToString() + "%"));
                                                        for (int i1 = 0; i1 < d11.Rows.Count; i1++)
                                                        {
                                                            // The child's old depth is captured before the
                                                            // update below overwrites it; the recursive call
                                                            // needs that value to find the child's own blocks.
                                                            string deepth_org_codeline =  d11.Rows[i1]["cdeepth"].ToString();
                                                            DbParameter[] parameters_2 = { 

                        welvozaDbParameter.make("@p_sub_list", welvoza_dbtype.ntext,(p_sub_list+","+d.Rows[i]["sub_id"].ToString()).Length),
                        welvozaDbParameter.make("@p_line", welvoza_dbtype.NVarChar,200),
                        welvozaDbParameter.make("@p_line_list", welvoza_dbtype.ntext,(p_line_list + "," + myid).Length),
                        welvozaDbParameter.make("@p_sub", welvoza_dbtype.NVarChar,200),
                        welvozaDbParameter.make("@cdeepth", welvoza_dbtype.int_t,4),
                        welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar,200)
             };

                                                            parameters_2[5].Value = d11.Rows[i1]["code_line_id"].ToString();
                                                            // Each child line gets the block as p_sub, the moved
                                                            // line as p_line, and extended lists, so p_sub_list
                                                            // '0,M' with block 'T' gives '0,M,T'.
                                                            parameters_2[0].Value = p_sub_list + "," + d.Rows[i]["sub_id"].ToString();
                            parameters_2[1].Value = myid;
                            parameters_2[2].Value = p_line_list+ "," + myid;
                            parameters_2[3].Value = d.Rows[i]["sub_id"].ToString();
                            parameters_2[4].Value = ss_sps;
                        
                                                            string sql_2 = "Update " + Pre + (this.tbname1) + " set p_sub_list=@p_sub_list,p_line=@p_line,p_line_list=@p_line_list,p_sub=@p_sub,cdeepth=@cdeepth where code_line_id=@id";
                                                            // After this update the recursive call repeats the
                                                            // process with the child as the moved line. A line
                                                            // moved from stored depth 1 to 2 shifts its blocks
                                                            // from 2 to 3, their lines from 2 to 3, and then
                                                            // grandchildren from 3 to 4. Recursion ends when a
                                                            // line owns no blocks at the searched depth.
                                                            DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql_2, parameters_2);



                                                            //再次递归该函数进行依附关系的批量监测与批量修改,这个功能很重要.

                                                            update_childnodes_pos_set(deepth_org_codeline, ss_sps.ToString(), d11.Rows[i1]["code_line_id"].ToString(), d.Rows[i]["sub_id"].ToString(), (p_sub_list + "," + d.Rows[i]["sub_id"].ToString()), myid, (p_line_list + "," + myid));

                                                        }

                        }

        }



        
        //删除代码行
        public string del_eprog_codeline(string myid)
        {
                        // pre and next ids are read before the delete, so the chain can be closed
                        // around the line: in A-B-C, deleting B sets C's pre to A and A's next to
                        // C.
                        string sql = "Select pre_code_line_id,next_code_line_id From " + Pre +tbname1 + " where code_line_id=@id";

                        DataTable d = DbHelper.ExecuteTable(System.Data.CommandType.Text, sql, str_param("@id", myid));
                        // If the row is missing, the relink is skipped but the deletes below still
                        // run.
                        if (!(d.Rows.Count < 1))
                        {
                            string pre_id = d.Rows[0]["pre_code_line_id"].ToString();
                            string next_id = d.Rows[0]["next_code_line_id"].ToString();
                            // '0' marks a chain end, so the first line has no predecessor to patch
                            // and the last line has no successor.
                            if (next_id != "0")
                            {
                                DbParameter[] parameters_0 = {
                                    welvozaDbParameter.make("@pre_code_line_id", welvoza_dbtype.NVarChar,4000),
                                    welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,4000)
                                };
                                parameters_0[0].Value = pre_id;
                                parameters_0[1].Value = next_id;
                                
                                string rnd_ssq_0 = "Update  " + Pre + tbname1 + " set pre_code_line_id=@pre_code_line_id where code_line_id=@code_line_id";
                                
                                DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq_0, parameters_0);
                            }
                            if (pre_id != "0")
                            {
                                DbParameter[] parameters_1 = {
                                    welvozaDbParameter.make("@next_code_line_id", welvoza_dbtype.NVarChar,4000),
                                    welvozaDbParameter.make("@code_line_id", welvoza_dbtype.NVarChar,4000)
                                };
                                parameters_1[0].Value = next_id;
                                parameters_1[1].Value = pre_id;
                                
                                string rnd_ssq_1 = "Update  " + Pre + tbname1 + " set next_code_line_id=@next_code_line_id where code_line_id=@code_line_id";
                                
                                DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq_1, parameters_1);
                            }
                        }
                        //删除
                        string rnd_ssq = "delete from  " + Pre + tbname1 +" where code_line_id=@id";
                        // Deletes the line row itself whether or not it was found above.
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq, str_param("@id", myid));
            
            
                        string rnd_ssq_3 = "delete from  " + Pre + tbname1 +"  where p_line_list like @id";
                        // Then removes every line whose p_line_list contains myid, which covers
                        // lines nested under it at any depth.
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq_3, str_param("@id", "%" + myid + "%"));
            
            
                        string rnd_ssq_4 = "delete from  " + Pre + tbname2+"  where parent_codeline_list like @id";
                        // Blocks owned by the line or by any nested line go last, matched the same
                        // way on parent_codeline_list.
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq_4, str_param("@id", "%" + myid + "%"));
            
            
                        return "1";
        
        
        }
        









        //删除块处理 同时 子块依附 关系树清空等等
        public string del_eprog_sub(string sub_id)
        {

            
                        //删除块
                        string rnd_ssq = "delete from  " + Pre + tbname2 + " where sub_id=@sub_id";
                        // Removes the block row first, then any block whose parent_ul contains the
                        // id, then any line whose p_sub_list contains it. This covers content
                        // nested at any depth below the block.
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq, str_param("@sub_id", sub_id));
            
                        //删除子块依附关系 描述 树或网 也就是 先代码块再子块 再代码块再子块  很多很多时候发生的很多很多的一环扣一环 一挂牵连一大串 的 关系
                        string rnd_ssq1 = "delete from  " + Pre + tbname2 + "  where parent_ul like @sub_id";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq1, str_param("@sub_id", "%" + sub_id + "%"));
            
            
                        //删除代码行
                        string rnd_ssq_3 = "delete from  " + Pre + tbname1 + "  where p_sub_list like @sub_id";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, rnd_ssq_3, str_param("@sub_id", "%" + sub_id + "%"));
            
            
                        return "1";

        }




        //生成一个子块记录与其的归属 关联信息,写入数据包
        public string add_eprog_sub(string pageid, string myid, string p_sub, string p_sub_list, string p_line, string p_line_list, string cdeepth, string sub_type, string sub_name)
            
        {
            


            // Column names differ from parameter names here: p_sub_list goes to parent_ul, p_line
            // to parent_codeline_id, p_line_list to parent_codeline_list, and p_sub to
            // parent_ul_id.
            DbParameter[] parameters = {
					welvozaDbParameter.make("@sub_id", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@sub_name", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@parent_page_id", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@sub_type", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@parent_ul", welvoza_dbtype.ntext,p_sub_list.Length),
                    welvozaDbParameter.make("@parent_codeline_id", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@parent_codeline_list", welvoza_dbtype.ntext,p_line_list.Length),
                    welvozaDbParameter.make("@parent_ul_id", welvoza_dbtype.NVarChar,200),
                    welvozaDbParameter.make("@deepth", welvoza_dbtype.int_t,4)
                    };
            parameters[0].Value = myid;
            parameters[1].Value = sub_name;
            parameters[2].Value = pageid;
            parameters[3].Value = sub_type;
            parameters[4].Value = p_sub_list;
            parameters[5].Value = p_line;
            //书写 子块的深度
            
            parameters[6].Value = p_line_list;
            parameters[7].Value = p_sub;
            // Block depth is stored exactly as given, without the 1-based to 0-based shift that
            // lines get; cdeepth must parse as an integer.
            parameters[8].Value = Int32.Parse(cdeepth);

            // The numeric id column comes from Public.getNumeId and is concatenated into the
            // insert; sub_id, the key other methods use, is the caller's myid.
            int tidn = Public.getNumeId(tbname2, "id");


                        string sql = "Insert Into " + Pre +(this.tbname2)+ "(id,sub_id,sub_name,parent_page_id,sub_type,parent_ul,parent_codeline_id,parent_codeline_list,parent_ul_id,deepth) values(" + tidn.ToString() + ",@sub_id,@sub_name,@parent_page_id,@sub_type,@parent_ul,@parent_codeline_id,@parent_codeline_list,@parent_ul_id,@deepth)";
                        DbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sql, parameters);
            
            
            
            //更新修改时间
            this.update_eprog_change_time(pageid);

            return "1";
        
        }
        


	}
}
