/*
 * Regenerates static HTML files for sites, classes and content items, and on a plain visit fills
 * the selection lists that start those jobs. With no "do" query value, Page_Load binds the sites
 * and classes into indented list boxes. A button handler joins the selected class ids into cids
 * and redirects to this page with do=makeclass, makeview or makeview_wei. Each such request
 * renders one slice of work (one listing page of one class, or up to per_make_count content items)
 * and writes a script that reloads the page with the next cid_index, pageindex or cont_id.
 * Template tags of the form {JW_...} are expanded by Label objects inside regex callbacks, which
 * read the thread-static c_* fields that each entry point sets first.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WELVOZA.lib.dalFactoryDb;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using WELVOZA.lib.Process_Templet;
using WELVOZA.lib.comm;
using System.Data.Common;
using WELVOZA.lib.model;

namespace WELVOZA.lib.dalFactoryData
{
    /// <summary>
    /// Admin page that both binds the pickers and runs the batch steps; the index job is the only
    /// one done in a single request.
    /// </summary>
    public class Ghtml_maker : WELVOZA.lib.ui.ManagePage
    {
        /// <summary>
        /// Site tree built in Page_Load; each item's value is a site_id.
        /// </summary>
        protected ListBox sitei;
        /// <summary>
        /// Classes chosen here feed make_class (listing and single pages).
        /// </summary>
        protected ListBox classi;
        /// <summary>
        /// Classes chosen here feed make_view and make_view_wei (content pages).
        /// </summary>
        protected ListBox classi2;

        private d_freelabel def;
        /// <summary>
        /// First site_id bound into sitei; bind_classi then replaces it with the first classid when
        /// there is at least one class.
        /// </summary>
        public string iddst = "";
        /// <summary>
        /// Upper bound on content rows rendered per request in make_view_do, e.g. 12 matching items
        /// take requests of 5, 5 and 2, then one more request that finds no rows and moves on.
        /// </summary>
        private int per_make_count = 5;
        /// <summary>
        /// Setup runs on every request, postbacks included, before any batch step or list binding.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            sys_vars.dir_set = "../../";//../../

            WELVOZAConfig.WELVOZAConfig_init();

            ruan_base_init();//初始化

            def = new d_freelabel();

            init_managepage();

            string do_string = ""; 

            // Batch steps arrive as ordinary GET requests built by the redirect scripts, so they
            // are handled here rather than in postback events.
            if (!IsPostBack)
            {
                if (!string.IsNullOrEmpty(Request["do"]))
                {
                    do_string = Request["do"];
                }
                if (do_string == "makeclass")//网站栏目html
                {

                    // int.Parse throws when pageindex is missing or not numeric; cids and
                    // cid_index go through as raw strings and make_class_do parses cid_index
                    // itself.
                    make_class_do(Request["cids"],Request["cid_index"],int.Parse(Request["pageindex"]),1);
                }
                if (do_string == "makeview")//网站信息html
                {
                    // "0" selects every matching content item in the current class.
                    make_view_do(Request["cids"],Request["cid_index"],Request["cont_id"],"0");

                }
                if (do_string == "makeview_wei")//网站信息html--没有htmled的
                {
                    // "1" limits the step to rows whose n_is_htmled_update is 0.
                    make_view_do(Request["cids"],Request["cid_index"],Request["cont_id"],"1");

                }


                // Only a request without a "do" value binds the lists; a step request outputs
                // progress text and scripts instead.
                if (do_string == "")
                {
                    // Several classes can be picked at once; each becomes one entry of the
                    // comma-separated cids.
                    this.classi.SelectionMode = ListSelectionMode.Multiple;
                    this.classi2.SelectionMode = ListSelectionMode.Multiple;

                    //绑定站点
                    c_sites csite = new c_sites();
                    // When get_allsite returns null, dt_sites keeps no rows and sitei stays empty.
                    DataTable dt = csite.get_allsite();
                    DataTable dt_sites = new DataTable();
                    if (dt != null)
                    {
                        dt_sites.Columns.Add("id", typeof(string));
                        dt_sites.Columns.Add("site_id", typeof(string));
                        dt_sites.Columns.Add("site_name", typeof(string));
                        dt_sites.Columns.Add("ParentId", typeof(string));
                        dt_sites.Columns.Add("ParentId_path", typeof(string));
                        dt_sites.Columns.Add("deepth", typeof(string));
                        dt_sites.Columns.Add("HasSub", typeof(string));
                        dt_sites.Columns.Add("deepth_split", typeof(string));
                        dt_sites.Columns.Add("isroot", typeof(int));

                        // These link columns are filled per top-level row of dt, but only dt_sites
                        // is bound to sitei below.
                        dt.Columns.Add("newsAdd", typeof(string));
                        dt.Columns.Add("Display", typeof(string));
                        dt.Columns.Add("operate", typeof(string));
                        dt.Columns.Add("Colum", typeof(string));

                        for (int k = 0; k < (dt.Rows.Count); k++)
                        {
                            // Only depth-0 rows are handled here; deeper rows are added through
                            // get_childclass_list right after their root, so each root is followed
                            // by its children.
                            if (dt.Rows[k]["deepth"].ToString() != "0")
                            {
                                continue;
                            }
                            string row_colum = null;

                            string site_id = dt.Rows[k]["id"].ToString();
                            dt.Rows[k]["Display"] = "<a href=\"DefineTable_List.aspx?pr=" + site_id + "\" class=\"topnavichar\">查看该类字段</a>";
                            dt.Rows[k]["newsAdd"] = "<a href=\"DefineTable.aspx?pr=" + site_id + "\" class=\"topnavichar\">新增该类字段</a>";
                            dt.Rows[k]["operate"] = "<a href=\"Gclass_edit.aspx?DefID=" + site_id + "\"  class=\"list_link\" title=\"修改此项\"><img src=\"../../sysImages/sysico/edit.gif\" border=\"0\" alt=\"修改此项\" /></a><a href=\"Gclass_list.aspx?action=delone_class&DefID=" + site_id + "\"  class=\"list_link\" title=\"删除此项\" onclick=\"{if(confirm('确认删除吗？其下的子类和字段也将被删除!')){return true;}return false;}\"><img src=\"../../sysImages/sysico/del.gif\" border=\"0\" alt=\"删除此项\" /></a><a href=\"Gclass_list.aspx?action=add_clildclass&parentid=" + site_id + "\" class=\"list_link\" title=\"添加子类\"><img src=\"../../sysImages/sysico/addclass.gif\" border=\"0\" alt=\"添加子类\" /></a><input type='checkbox' name='define_checkbox' id='define_checkbox' value=\"" + site_id + "\"/>";

                            row_colum += "<tr class=\"TR_BG_list\">";
                            row_colum += "<td width=\"30%\" align=\"left\" valign=\"middle\">" + dt.Rows[k]["site_name"] + "</td>";
                            row_colum += "<td align=\"center\" valign=\"middle\" >" + dt.Rows[k]["Display"] + "</td>";

                            row_colum += "<td align=\"center\" valign=\"middle\" >" + dt.Rows[k]["newsAdd"] + "</td>";
                            row_colum += "<td align=\"center\" valign=\"middle\" >" + dt.Rows[k]["operate"] + "</td>";
                            row_colum += "</tr>";

                            dt.Rows[k]["Colum"] = row_colum;

                            // For a root the depth is 0, so the loop adds nothing and the prefix
                            // is empty.
                            string deepth_split = "";
                            int deepth = int.Parse(dt.Rows[k]["deepth"].ToString());
                            for (int i = 0; i < deepth; i++)
                            {
                                if (i == (deepth - 1))
                                {
                                    deepth_split += "┗";
                                }
                                else
                                {
                                    deepth_split += "&nbsp;&nbsp;";
                                }
                            }

                            DataRow dr = dt_sites.NewRow();
                            dr["id"] = dt.Rows[k]["id"];
                            dr["site_id"] = dt.Rows[k]["site_id"];
                            dr["deepth"] = dt.Rows[k]["deepth"];
                            dr["deepth_split"] = deepth_split;
                            dr["site_name"] = deepth_split + dt.Rows[k]["site_name"].ToString();
                            dr["isroot"] = dt.Rows[k]["isroot"];
                            dt_sites.Rows.Add(dr);

                            DataTable dt_childclass = csite.get_childclass_list(dt.Rows[k]["site_id"].ToString());
                            // Child prefix: depth 1 gives "┗", depth 2 gives " --┗", depth 3 gives
                            // " -- --┗".
                            for (int k_childclass = 0; k_childclass < (dt_childclass.Rows.Count); k_childclass++)
                            {
                                deepth_split = "";
                                deepth = int.Parse(dt_childclass.Rows[k_childclass]["deepth"].ToString());
                                for (int i = 0; i < deepth; i++)
                                {
                                    if (i == (deepth - 1))
                                    {
                                        deepth_split += "┗";
                                    }
                                    else
                                    {
                                        deepth_split += " --";
                                    }
                                }

                                DataRow drc = dt_sites.NewRow();
                                drc["id"] = dt_childclass.Rows[k_childclass]["id"];
                                drc["site_id"] = dt_childclass.Rows[k_childclass]["site_id"];
                                drc["deepth"] = dt_childclass.Rows[k_childclass]["deepth"];
                                drc["deepth_split"] = deepth_split;
                                drc["site_name"] = deepth_split + dt_childclass.Rows[k_childclass]["site_name"].ToString() ;
                                drc["isroot"] = dt_childclass.Rows[k_childclass]["isroot"];
                                dt_sites.Rows.Add(drc);

                            }


                        }

                    }

                    // The first bound row, which is the first root site, supplies iddst.
                    for (int k = 0; k < (dt_sites.Rows.Count); k++)
                    {
                        if (k == 0)
                        {
                            this.iddst = dt_sites.Rows[k]["site_id"].ToString();
                        }

                        // Display text carries the depth prefix; the value is the bare site_id
                        // used by later requests.
                        ListItem itemc = new ListItem(dt_sites.Rows[k]["site_name"].ToString(), dt_sites.Rows[k]["site_id"].ToString());
                        this.sitei.Items.Add(itemc);
                    }

                    //绑定栏目
                    bind_classi();
                }

            }


        }

        /// <summary>
        /// Builds the class tree the same way as the site tree (each root, then its children from
        /// get_childclass_list) and binds every row into both classi and classi2. Each item's text
        /// adds the owning site's name from get_class_sitename_by_cid, so there is one extra lookup
        /// per class.
        /// </summary>
        public void bind_classi()
        {
            //绑定栏目分类
            c_classTable cclass = new c_classTable();
            DataTable dt = cclass.get_allclass();
            DataTable dt_class = new DataTable();
            if (dt != null)
            {
                dt_class.Columns.Add("id", typeof(string));
                dt_class.Columns.Add("classid", typeof(string));
                dt_class.Columns.Add("class_name", typeof(string));
                dt_class.Columns.Add("ParentId", typeof(string));
                dt_class.Columns.Add("ParentId_path", typeof(string));
                dt_class.Columns.Add("deepth", typeof(string));
                dt_class.Columns.Add("HasSub", typeof(string));
                dt_class.Columns.Add("deepth_split", typeof(string));
                dt_class.Columns.Add("isroot", typeof(int));

                dt.Columns.Add("newsAdd", typeof(string));
                dt.Columns.Add("Display", typeof(string));
                dt.Columns.Add("operate", typeof(string));
                dt.Columns.Add("Colum", typeof(string));

                // Rows deeper than 0 are skipped here and reach the list only as children of their
                // root.
                for (int k = 0; k < (dt.Rows.Count); k++)
                {
                    if (dt.Rows[k]["deepth"].ToString() != "0")
                    {
                        continue;
                    }
                    string row_colum = null;

                    string classid_value = dt.Rows[k]["id"].ToString();
                    dt.Rows[k]["Display"] = "<a href=\"DefineTable_List.aspx?pr=" + classid_value + "\" class=\"topnavichar\">查看该类字段</a>";
                    dt.Rows[k]["newsAdd"] = "<a href=\"DefineTable.aspx?pr=" + classid_value + "\" class=\"topnavichar\">新增该类字段</a>";
                    dt.Rows[k]["operate"] = "<a href=\"Gclass_edit.aspx?DefID=" + classid_value + "\"  class=\"list_link\" title=\"修改此项\"><img src=\"../../sysImages/sysico/edit.gif\" border=\"0\" alt=\"修改此项\" /></a><a href=\"Gclass_list.aspx?action=delone_class&DefID=" + classid_value + "\"  class=\"list_link\" title=\"删除此项\" onclick=\"{if(confirm('确认删除吗？其下的子类和字段也将被删除!')){return true;}return false;}\"><img src=\"../../sysImages/sysico/del.gif\" border=\"0\" alt=\"删除此项\" /></a><a href=\"Gclass_list.aspx?action=add_clildclass&parentid=" + classid_value + "\" class=\"list_link\" title=\"添加子类\"><img src=\"../../sysImages/sysico/addclass.gif\" border=\"0\" alt=\"添加子类\" /></a><input type='checkbox' name='define_checkbox' id='define_checkbox' value=\"" + classid_value + "\"/>";

                    row_colum += "<tr class=\"TR_BG_list\">";
                    row_colum += "<td width=\"30%\" align=\"left\" valign=\"middle\">" + dt.Rows[k]["class_name"] + "</td>";
                    row_colum += "<td align=\"center\" valign=\"middle\" >" + dt.Rows[k]["Display"] + "</td>";

                    row_colum += "<td align=\"center\" valign=\"middle\" >" + dt.Rows[k]["newsAdd"] + "</td>";
                    row_colum += "<td align=\"center\" valign=\"middle\" >" + dt.Rows[k]["operate"] + "</td>";
                    row_colum += "</tr>";

                    dt.Rows[k]["Colum"] = row_colum;

                    // Roots have depth 0, so this prefix is always empty for them.
                    string deepth_split = "";
                    int deepth = int.Parse(dt.Rows[k]["deepth"].ToString());
                    for (int i = 0; i < deepth; i++)
                    {
                        if (i == (deepth - 1))
                        {
                            deepth_split += "┗";
                        }
                        else
                        {
                            deepth_split += "&nbsp;&nbsp;";
                        }
                    }

                    DataRow dr = dt_class.NewRow();
                    dr["id"] = dt.Rows[k]["id"];
                    dr["classid"] = dt.Rows[k]["classid"];
                    dr["deepth"] = dt.Rows[k]["deepth"];
                    dr["deepth_split"] = deepth_split;
                    dr["class_name"] = deepth_split + dt.Rows[k]["class_name"].ToString();
                    dt_class.Rows.Add(dr);

                    DataTable dt_childclass = cclass.get_childclass_list(dt.Rows[k]["classid"].ToString());
                    // Child rows use " --" filler before "┗", e.g. depth 2 gives " --┗".
                    for (int k_childclass = 0; k_childclass < (dt_childclass.Rows.Count); k_childclass++)
                    {
                        deepth_split = "";
                        deepth = int.Parse(dt_childclass.Rows[k_childclass]["deepth"].ToString());
                        for (int i = 0; i < deepth; i++)
                        {
                            if (i == (deepth - 1))
                            {
                                deepth_split += "┗";
                            }
                            else
                            {
                                deepth_split += " --";
                            }
                        }

                        DataRow drc = dt_class.NewRow();
                        drc["id"] = dt_childclass.Rows[k_childclass]["id"];
                        drc["classid"] = dt_childclass.Rows[k_childclass]["classid"];
                        drc["deepth"] = dt_childclass.Rows[k_childclass]["deepth"];
                        drc["deepth_split"] = deepth_split;
                        drc["class_name"] = deepth_split + dt_childclass.Rows[k_childclass]["class_name"].ToString();
                        dt_class.Rows.Add(drc);

                    }


                }

            }

            // Iterates the flattened tree in the order built above, roots before their children.
            for (int k = 0; k < (dt_class.Rows.Count); k++)
            {
                if (k == 0)
                {
                    this.iddst = dt_class.Rows[k]["classid"].ToString();
                }
                // Text is "name(站点:site name)"; the value is the classid that becomes part of
                // cids.
                ListItem itemc = new ListItem(dt_class.Rows[k]["class_name"].ToString() + "(站点:" + cclass.get_class_sitename_by_cid(dt_class.Rows[k]["classid"].ToString()) + ")", dt_class.Rows[k]["classid"].ToString());
                this.classi.Items.Add(itemc);
                this.classi2.Items.Add(itemc);
            }
        }

        /// <summary>
        /// Index pages for every site are rendered inside this postback with progress output
        /// enabled; no redirect chain is started.
        /// </summary>
        protected void make_index(object sender, EventArgs e)
        {
            make_index_do(1);
        }

        /// <summary>
        /// Collects the selected classi2 values from the last item to the first, e.g. values 3, 7,
        /// 9 with 3 and 9 selected give "9,3,", trimmed to "9,3". That string then starts the
        /// content chain at cid_index 0 with an empty cont_id.
        /// </summary>
        protected void make_view(object sender, EventArgs e)
        { 
            string cids = "";
            int itemCount = this.classi2.Items.Count;
            if (itemCount > 0)
            {
                for (int i = (itemCount - 1); i >= 0; i--)
                {
                    if (this.classi2.Items[i].Selected)
                    {
                        cids += this.classi2.Items[i].Value + ",";
                    }
                }
            }
            if (cids != "")
            {
                // Every appended value ends with a comma, so a non-empty cids always loses exactly
                // one trailing comma here.
                if (cids.Substring(cids.Length - 1, 1) == ",")
                    cids = cids.Substring(0, cids.Length - 1);
            }
            if (cids == "")
            {
                // Nothing selected: an alert is shown and no job starts.
                rcomm.js_alert("请至少选择一个栏目分类");
            }
            else
            {
                string cid_index = "0";

                // The script is written into the response, so the browser navigates once the page
                // reaches it.
                Response.Write("<script language=javascript>self.location='Ghtml_maker.aspx?do=makeview&cids=" + cids + "&cid_index=" + cid_index + "&cont_id=';</script>");
                

            }
        }

        /// <summary>
        /// Same collection as make_view, but the chain uses do=makeview_wei so only rows with
        /// n_is_htmled_update=0 are rendered.
        /// </summary>
        protected void make_view_wei(object sender, EventArgs e)
        { 
            string cids = "";
            int itemCount = this.classi2.Items.Count;
            if (itemCount > 0)
            {
                for (int i = (itemCount - 1); i >= 0; i--)
                {
                    if (this.classi2.Items[i].Selected)
                    {
                        cids += this.classi2.Items[i].Value + ",";
                    }
                }
            }
            if (cids != "")
            {
                if (cids.Substring(cids.Length - 1, 1) == ",")
                    cids = cids.Substring(0, cids.Length - 1);
            }
            if (cids == "")
            {
                rcomm.js_alert("请至少选择一个栏目分类");
            }
            else
            {
                string cid_index = "0";

                Response.Write("<script language=javascript>self.location='Ghtml_maker.aspx?do=makeview_wei&cids=" + cids + "&cid_index=" + cid_index + "&cont_id=';</script>");
                

            }
        }

        /// <summary>
        /// Collects classi selections in reverse order and starts the class chain at cid_index 0,
        /// pageindex 1.
        /// </summary>
        protected void make_class(object sender, EventArgs e)
        { 
            string cids = "";
            int itemCount = this.classi.Items.Count;
            if (itemCount > 0)
            {
                for (int i = (itemCount - 1); i >= 0; i--)
                {
                    if (this.classi.Items[i].Selected)
                    {
                        cids += this.classi.Items[i].Value + ",";
                    }
                }
            }
            if (cids != "")
            {
                if (cids.Substring(cids.Length - 1, 1) == ",")
                    cids = cids.Substring(0, cids.Length - 1);
            }
            if (cids == "")
            {
                rcomm.js_alert("请至少选择一个栏目分类");
            }
            else
            {
                string cid_index = "0";
                Response.Write("<script language=javascript>self.location='Ghtml_maker.aspx?do=makeclass&cids=" + cids + "&cid_index=" + cid_index + "&pageindex=1';</script>");
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned as null.
        /// </summary>
        private static string sql_str(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Renders one batch of content pages for the class at position cid_index in cids, resuming
        /// after row id cont_id. When cids is "none", only the item whose n_cont_id equals cont_id
        /// is rendered, with no progress text and no redirect. Afterwards it either ends the job or
        /// writes a script that calls this page again with the advanced cid_index and cont_id.
        /// </summary>
        public void make_view_do(string cids, string cid_index, string cont_id, string is_only_make_wei_htmled)
        { 
            int pagecount = 1;
            // c_pagecount is thread-static, so it is reset before any label callback can raise it.
            c_pagecount = 1;
            //以下循环生成html
            if (cids != "none")
            {
                // int.Parse throws on a non-numeric cid_index, and an index past the last id
                // throws on the array access.
                Response.Write("生成classid=" + HttpUtility.HtmlEncode(cids.Split(',')[int.Parse(cid_index)]) + "中.....");
            }



            string is_make_all_html = "0";
            string content_newsid = "";
            string content_classid = "";
            string sql_c = "";
            string only_make_wei_htmled_sql = "";
            // Appended to each query below so the "wei" chain skips rows already marked as
            // generated.
            if (is_only_make_wei_htmled == "1")
            {
                only_make_wei_htmled_sql = " and n_is_htmled_update=0 ";
            }
            //根据cid_index得到站点中的各顶级栏目cid,选取栏目下的信息id.
            if (cids == "none")
            {
                //只生成cont_id的问题
                sql_c = "Select  * From " + WELVOZAConfig.dataTb_before + "_c_cont where   n_cont_id='" + sql_str(cont_id) + "'  " + only_make_wei_htmled_sql + " order by id asc ";
            }
            else
            {
                // An empty cont_id starts the class from its first row; otherwise only rows after
                // the last processed id are read. The class match finds the id text anywhere
                // inside n_classid_list.
                if (cont_id == "")
                {
                    sql_c = "Select  * From " + WELVOZAConfig.dataTb_before + "_c_cont where n_classid_list like '%" + sql_str(cids.Split(',')[int.Parse(cid_index)]) + "%' " + only_make_wei_htmled_sql + " and n_isrecyle=0 order by id asc ";
                }
                else
                {
                    // A cont_id that fails to parse leaves 0, so the query again starts from the
                    // lowest id.
                    long cont_id_num;
                    long.TryParse(cont_id, out cont_id_num);
                    // Ascending id order plus "id >" the last processed id lets the next request
                    // continue exactly after this batch.
                    sql_c = "Select * From " + WELVOZAConfig.dataTb_before + "_c_cont where id>" + cont_id_num + " and n_classid_list like '%" + sql_str(cids.Split(',')[int.Parse(cid_index)]) + "%'  " + only_make_wei_htmled_sql + "  and n_isrecyle=0  order by id asc ";
                }
            }

            DataTable dt_c = DbHelper.ExecuteTable(CommandType.Text, sql_c, null);
            // An empty batch ends the current class: move to the next class with cont_id cleared,
            // or, on the last class, mark the whole job done.
            if (dt_c.Rows.Count == 0)
            {
                if (int.Parse(cid_index) < cids.Split(',').Length - 1)
                {
                    is_make_all_html = "0";
                    cid_index = (int.Parse(cid_index) + 1).ToString();
                    cont_id = "";
                }
                else
                {
                    is_make_all_html = "1";
                }
                //结束make_all_html

            }
            else
            {
                // At most per_make_count rows are rendered, even though the query returns every
                // remaining row.
                for (int k_c = 0; (k_c < dt_c.Rows.Count && k_c < this.per_make_count); k_c++)
                {
                    string p_siteid = "";
                    // cont_id advances before the row is checked, so a row that is skipped below
                    // is still not read again by the next request.
                    cont_id = dt_c.Rows[k_c]["id"].ToString();
                    content_newsid = dt_c.Rows[k_c]["n_cont_id"].ToString();
                    string sql_content_taglib = sql_c;
                    //在dataTb_c_content dataTb_c_class中查出id=newsid,开始生成内容html
                    if (WELVOZAConfig.isaccess_or_mssql == "1")
                    {
                        // Joins the item to every class with is_htmled=1 whose classid text
                        // appears in n_classid_list; only the first joined row is used below.
                        sql_content_taglib = "Select tb_a.n_cont_id,tb_c.classid,tb_c.SiteID,tb_c.cont_template_sets,tb_a.n_model_typeid,tb_a.n_show_template,tb_a.n_title From " + WELVOZAConfig.dataTb_before + "_c_cont tb_a inner join " + WELVOZAConfig.dataTb_before + "_c_class tb_c on tb_a.n_classid_list like '%'+tb_c.classid+'%'  where  tb_c.is_htmled=1 and tb_a.n_cont_id='" + sql_str(content_newsid) + "'";

                    }
                    if (WELVOZAConfig.isaccess_or_mssql == "0")
                    {
                        sql_content_taglib = "Select tb_a.n_cont_id,tb_c.classid,tb_c.SiteID,tb_c.cont_template_sets,tb_a.n_model_typeid,tb_a.n_show_template,tb_a.n_title From " + WELVOZAConfig.dataTb_before + "_c_cont tb_a inner join " + WELVOZAConfig.dataTb_before + "_c_class tb_c on tb_a.n_classid_list like '%'+tb_c.classid+'%'  where   tb_c.is_htmled=1 and   tb_a.n_cont_id='" + sql_str(content_newsid) + "'";
                    }
                    DataTable dt_content_taglib = DbHelper.ExecuteTable(CommandType.Text, sql_content_taglib, null);
                    // No generated class matches the item, so no file is written for it.
                    if (dt_content_taglib.Rows.Count == 0)
                    {

                    }
                    else
                    {
                        // Normally the page is built for the class being processed; in "none" mode
                        // that split still runs (so cid_index must be 0) and is then replaced by
                        // the joined row's classid.
                        content_classid = cids.Split(',')[int.Parse(cid_index)];
                        if (cids == "none")
                        {
                            content_classid = dt_content_taglib.Rows[0]["classid"].ToString();
                        }
                        p_siteid = dt_content_taglib.Rows[0]["SiteID"].ToString();

                        //取模板
                        string content_template = dt_content_taglib.Rows[0]["cont_template_sets"].ToString();
                        string[] arr_temp;
                        // cont_template_sets holds entries split by "_$_", each
                        // "modeltype_|_path"; e.g. "1_|_a.html_$_2_|_b.html" with n_model_typeid 2
                        // yields "b.html". No matching entry leaves the name empty.
                        arr_temp = content_template.Replace("_$_", "$").Split('$');
                        string template_name = "";
                        for (int i = 0; i < arr_temp.Length; i++)
                        {
                            string[] arr_temp2;
                            arr_temp2 = arr_temp[i].Replace("_|_", "$").Split('$');
                            if (arr_temp2[0] == dt_content_taglib.Rows[0]["n_model_typeid"].ToString())
                            {
                                template_name = arr_temp2[1];
                                break;
                            }
                        }
                        // A non-blank per-item n_show_template takes precedence over the class
                        // mapping.
                        if (dt_content_taglib.Rows[0]["n_show_template"].ToString().Trim() != "")
                        {
                            template_name = dt_content_taglib.Rows[0]["n_show_template"].ToString();
                        }

                        string this_filefolderpath = "";
                        // Template paths are relative to the application root; an empty name
                        // points at the root folder itself, which fails File.Exists and takes the
                        // error branch.
                        if (!File.Exists(HttpRuntime.AppDomainAppPath + this_filefolderpath + template_name))
                        {
                            //栏模不存在
                            c_Model cm = new c_Model();
                            string webDir_1 = cm.get_setting_value("{JW_syssets_webdir}");
                            file_rw cfile = new file_rw();
                            // The error text is written at the item's own URL, so the missing
                            // template shows up in place of the page.
                            LabelMass LabelMass_New = new LabelMass("", "", content_newsid, "", p_siteid, 0, 0,0);
                            string newurl = LabelMass_New.getNewsURL(content_classid, content_newsid);

                            newurl = rep_site_qianzhui(newurl);

                            string kpath = "";
                            // Keeps every segment before the last slash, e.g. "news/2/15.html"
                            // gives "news/2/", so the target folder exists before the write.
                            for (int i = 0; i <= newurl.Split('/').Length - 2; i++)
                            {
                                kpath = kpath + newurl.Split('/')[i] + "/";
                            }
                            string kpath2 = HttpRuntime.AppDomainAppPath + kpath;
                            if (!Directory.Exists(kpath2))
                            {
                                Directory.CreateDirectory(kpath2);
                            }
                            if (cids != "none")
                            {
                                HttpContext.Current.Response.Write("<br>写入 ->" + HttpUtility.HtmlEncode(newurl));
                            }
                            // The error text names the item title, its id and the template path
                            // that was tried.
                            cfile.write_a_file(newurl, "error!<hr width=500 align=left>内容[" + dt_content_taglib.Rows[0]["n_title"].ToString() + "](ID=" + content_newsid + ")没有内容页模板或者设置的模板找不到或 添加了未添加对应模型到栏目的其他模型的内容,设置的模板路径= " + template_name + " ,请在分类管理里设置");

                        }
                        else
                        {
                            file_rw cfile = new file_rw();
                            string contents = cfile.read_a_file_utf8(this_filefolderpath + template_name);

                            string str = contents;
                            // Any "{JW_" ... "}" run counts as a tag; the label engine decides
                            // what it renders.
                            string re1 = @"\{JW_[^\}]+\}";
                            Regex r1 = new Regex(re1, RegexOptions.Compiled);

                            Match m1 = r1.Match(str);
                            //站内标签替换 

                            c_siteid = p_siteid;
                            // The callback reads these thread-static fields, so they must be set
                            // before the replace loop starts.
                            c_newsid = content_newsid;
                            c_cid = content_classid;

                            // Each pass takes the first remaining tag, replaces every identical
                            // occurrence, then scans again, so tags emitted by label output are
                            // expanded too. For "{JW_a}x{JW_a}{JW_b}" the first pass replaces both
                            // {JW_a}, the second {JW_b}.
                            while (m1.Success)
                            {
                                string val1 = m1.Value;

                                Regex r = new Regex(Regex.Escape(val1), RegexOptions.Multiline | RegexOptions.Compiled);
                                contents = r.Replace(contents, new MatchEvaluator(rep_per_match_view));
                                // Keeps the largest page count reported by any label; make_view_do
                                // tracks it but does not use it to choose the next step.
                                if (c_pagecount > pagecount)
                                {
                                    pagecount = c_pagecount;
                                }
                                m1 = r1.Match(contents);
                            }

                            c_Model cm = new c_Model();
                            string webDir_1 = cm.get_setting_value("{JW_syssets_webdir}");
                            file_rw cfile1 = new file_rw();
                            LabelMass LabelMass_New = new LabelMass("", "", content_newsid, "", p_siteid, 0, 0,0);
                            // The output path comes from the same LabelMass URL logic as the error
                            // branch, with the web directory prefix stripped.
                            string newurl = LabelMass_New.getNewsURL(content_classid, content_newsid);

                            newurl = rep_site_qianzhui(newurl);


                            string kpath = "";
                            for (int i = 0; i <= newurl.Split('/').Length - 2; i++)
                            {
                                kpath = kpath + newurl.Split('/')[i] + "/";
                            }
                            string kpath2 = HttpRuntime.AppDomainAppPath + kpath;
                            if (!Directory.Exists(kpath2))
                            {
                                Directory.CreateDirectory(kpath2);
                            }
                            if (cids != "none")
                            {
                                HttpContext.Current.Response.Write("<br>写入 ->" + HttpUtility.HtmlEncode(newurl));
                            }
                            // When LabelMass_ext.is_shangyeban is 0, a small footer with
                            // sys_vars.sys_ver and a RandomStr value is appended before the final
                            // engine pass.
                            if (LabelMass_ext.is_shangyeban == 0)
                            {
                                contents += "<span style='font-size:10px:color:#cccccc'><br>本系统使用示例网站内容管理系统(商业版无此提示),版本:" + sys_vars.sys_ver + " " + RandomStr.CreateRadNum(3, false) + "</span>";
                            }

                            // A final whole-page pass through Process_theTemplet using the
                            // thread-static context; c_zt_id is not assigned anywhere in this
                            // class.
                            contents = Process_theTemplet.rep_tmp_engine_page(contents, c_cid, c_zt_id, c_newsid, c_siteid, template_name);


                            cfile1.write_a_file(newurl, contents);
                            c_Model cm1 = new c_Model();
                            // Records through c_Model that this item has been generated, keyed by
                            // its n_cont_id.
                            cm1.update_info_htmled_biaozhi(dt_content_taglib.Rows[0]["n_cont_id"].ToString());//更新信息标志位 	
                        }
                    }

                }

            }

            // In "none" mode nothing is written here and control returns to the caller.
            if (is_make_all_html == "1")
            {
                if (cids != "none")
                {
                    Response.Write("生成html完成!,<a href=Ghtml_maker.aspx>返回</a>");
                    // Response.End stops the request at once, so the rest of the page is not
                    // rendered after the completion message.
                    Response.End();
                }
            }
            else
            {
                // Keeps the same mode so the "wei" filter still applies in the next request.
                string do_act2 = "makeview";
                if (is_only_make_wei_htmled == "1")
                {
                    do_act2 = "makeview_wei";
                }
                if (cids != "none")
                {

                    // Values are URL-encoded and then JavaScript-escaped because they are placed
                    // inside a quoted script string.
                    Response.Write("<script language=javascript>self.location='Ghtml_maker.aspx?do=" + do_act2 + "&cids=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(cids)) + "&cid_index=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(cid_index)) + "&cont_id=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(cont_id)) + "';</script>");
                }
            }
        }


        //以下静态变量每个线程(请求)各有一份, 初值为 null 或 0
        [ThreadStatic]
        public static string c_siteid;
        /// <summary>
        /// [ThreadStatic] ties these fields to the worker thread rather than to the request, so
        /// each entry point assigns the ones its callbacks read before a replace loop runs.
        /// </summary>
        [ThreadStatic]
        public static string c_cid;
        [ThreadStatic]
        public static string c_zt_id;
        [ThreadStatic]
        public static string c_newsid;//传有这个值的话，以指定pageout_cont的n_cont_id 
           
        /// <summary>
        /// Each label callback overwrites this with its label's page count; the callers reset it to
        /// 1 and keep the maximum.
        /// </summary>
        [ThreadStatic]
        public static int c_pagecount;
        /// <summary>
        /// Set by make_class_do before each replace so paging labels render the requested listing
        /// page.
        /// </summary>
        [ThreadStatic]
        public static int c_pageindex;

        /// <summary>
        /// MatchEvaluator for content pages: builds a Label from the tag text, gives it the News
        /// type plus the current site, item, class and page, renders it, and returns the HTML that
        /// replaces the tag. Its page count is left in c_pagecount.
        /// </summary>
        public string rep_per_match_view(Match m)
        {
            ///每个匹配操作
            string srcStr = m.Value;
            WELVOZA.lib.Process_Templet.Label label = WELVOZA.lib.Process_Templet.Label.GetLabel(srcStr);

            label.TemplateType = TempType.News;
            label.CurrentSiteID = c_siteid;
            label.CurrentNewsID = c_newsid;
            label.CurrentClassID = c_cid;
            label.pageindex = c_pageindex;
            label.ishtmlmake = 1;

            label.GetContentFromDB();
            label.MakeHtmlCode();
            c_pagecount = label.pagecount;
            return label.FinalHtmlCode;
            
        }

        /// <summary>
        /// MatchEvaluator for class and single pages: like rep_per_match_view but with the Class
        /// type and no item id, so list labels page by c_pageindex.
        /// </summary>
        public string rep_per_match_class(Match m)
        {
            ///每个匹配操作
            string srcStr = m.Value;
            WELVOZA.lib.Process_Templet.Label label = WELVOZA.lib.Process_Templet.Label.GetLabel(srcStr);

            label.TemplateType = TempType.Class;
            label.CurrentSiteID = c_siteid;
            label.CurrentClassID = c_cid;
            label.ishtmlmake = 1;
            label.pageindex = c_pageindex;
            label.GetContentFromDB();
            label.MakeHtmlCode();
            c_pagecount = label.pagecount;
            return label.FinalHtmlCode;
        }

        /// <summary>
        /// Writes the index page of every site returned by get_allsite_need_htmled, each in turn
        /// within one call. Each site's template is re-read from the sites table by site_id,
        /// expanded through ReplaceLabels, given a final engine pass and saved as the site folder
        /// plus "index" plus the stored extension. Progress is written only when is_inhttp is 1,
        /// and "1" is always returned.
        /// </summary>
        public string make_index_do(int is_inhttp)
        {
            c_sites csite = new c_sites();
            DataTable dta = csite.get_allsite_need_htmled();
            string show_contents = "";
            for (int j = 0; j < dta.Rows.Count; j++)
            {
                // Reset per site so one site's output never carries into the next file.
                show_contents = "";
                string sql = "";
                string siteid = dta.Rows[j]["site_id"].ToString();

                // Extension appended to "index", e.g. ".html" gives "index.html".
                string indexpage_htmlex = dta.Rows[j]["indexpage_htmlex"].ToString(); 
                sql = "Select * From " + WELVOZAConfig.dataTb_before + "_c_sites where site_id='" + sql_str(siteid) + "'";
                //数据库模板
                string IndexPage = "";
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, null);
                if (dt.Rows.Count > 0)
                {
                    string cSiteId = dt.Rows[0]["site_id"].ToString();
                    string cSiteName = dt.Rows[0]["site_name"].ToString();
                    IndexPage = dt.Rows[0]["site_indexpage_template"].ToString();

                    ////是否为后台类型后台样本
                    string rPath = "";
                    //如果文件不存在则添加后台文件
                    if (!File.Exists(HttpRuntime.AppDomainAppPath + rPath + IndexPage))
                    {
                        dt.Dispose();
                        // The error text itself becomes the site's index file.
                        show_contents = show_contents + "error!<div style='border-top:#cccccc 1px solid;width:900px;height:1px'></div>站点[" + cSiteName + "](站点ID=" + cSiteId + ")没有设置站点首页模板或者设置的模板找不到,设置的模板路径= " + IndexPage + " ,请在站群管理里设置";
                    }
                    else//使用所有用户模板
                    {
                        file_rw cfile = new file_rw();
                        string contents = cfile.read_a_file_utf8(rPath + IndexPage);

                        dt.Dispose();

                        // ReplaceLabels also sets c_siteid, which the final engine pass below
                        // reads.
                        show_contents = show_contents + ReplaceLabels(contents, cSiteId);
                    }

                }
                else
                {
                    dt.Dispose();
                    // No row for this site_id: this message is written as the index file.
                    show_contents = show_contents + "error!<div style='border-top:#cccccc 1px solid;width:900px;height:1px'></div>没有设置默认站点，请先在站群管理里设置";
                }
                //end数据库模板

                file_rw cfile2 = new file_rw();
                LabelMass LabelMass_New = new LabelMass("", "", "", "", siteid, 0, 0,0);
                c_Model cm = new c_Model();
                string webDir_1 = cm.get_setting_value("{JW_syssets_webdir}");
                // The site folder loses its web directory prefix before "index" and the extension
                // are added.
                string newurl = rep_site_qianzhui(LabelMass_New.getsitefolder_by_siteid(siteid)) + "index" + indexpage_htmlex;
                string kpath = "";

                // Keeps the path up to the last slash so the folder can be created before the
                // write.
                for (int i = 0; i <= newurl.Split('/').Length - 2; i++)
                {
                    kpath = kpath + newurl.Split('/')[i] + "/";
                }

                string kpath2 = HttpRuntime.AppDomainAppPath + kpath;


                if (!Directory.Exists(kpath2))
                {
                    Directory.CreateDirectory(kpath2);
                }
                if (is_inhttp == 1)
                {
                    Response.Write("<br>写入 ->" + newurl);
                }

                // Only c_siteid is assigned on this path, and only when the template exists; the
                // other context fields hold whatever this thread last stored.
                show_contents = Process_theTemplet.rep_tmp_engine_page(show_contents, c_cid, c_zt_id, c_newsid, c_siteid, IndexPage);

                cfile2.write_a_file(newurl, show_contents);

            }
            if (is_inhttp == 1)
            {
                Response.Write("生成完毕 , <a  href='Ghtml_maker.aspx'>返回</a>");
            }
            return "1";

        }
        /// <summary>
        /// 替换模板中的标签
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string ReplaceLabels(string str, string siteid)
        {

            // rep_per_match reads c_siteid, so it is set before the scan; the loop then replaces
            // each distinct tag everywhere and re-scans until no "{JW_" tag is left.
            c_siteid = siteid; 


            string re1 = @"\{JW_[^\}]+\}";
            Regex r1 = new Regex(re1, RegexOptions.Compiled);

            Match m1 = r1.Match(str);
            while (m1.Success)
            {
                string val1 = m1.Value;

                Regex r = new Regex(Regex.Escape(val1), RegexOptions.Multiline | RegexOptions.Compiled);
                str = r.Replace(str, new MatchEvaluator(rep_per_match));
                m1 = r1.Match(str);

            }

            return str;
        }


        /// <summary>
        /// Removes the first match of the configured web directory from the URL, wherever it
        /// occurs. Only backslashes are escaped, so other regex characters in the setting keep
        /// their meaning. For example, with "/web/" the URL "/web/news/1.html" becomes
        /// "news/1.html"; an empty setting matches at position 0 and removes nothing.
        /// </summary>
        public static string rep_site_qianzhui(string url)
        {

            //去除站群目录前缀
            c_Model cm = new c_Model();
            string webDir_1 = cm.get_setting_value("{JW_syssets_webdir}");
            Regex r = new Regex((webDir_1).Replace("\\", "\\\\"), RegexOptions.Compiled);
            url = r.Replace(url, "", 1);
            return url;
        }

        /// <summary>
        /// MatchEvaluator for index pages: Index type, current site only, ishtmlmake 0, and no page
        /// index or page count handling.
        /// </summary>
        public string rep_per_match(Match m)
        {
            ///每个匹配操作
            string srcStr = m.Value;
            WELVOZA.lib.Process_Templet.Label label = WELVOZA.lib.Process_Templet.Label.GetLabel(srcStr);

            label.TemplateType = TempType.Index;
            label.CurrentSiteID = c_siteid;
            label.ishtmlmake = 0;
            label.GetContentFromDB();
            label.MakeHtmlCode();
            return label.FinalHtmlCode;



        }

        /// <summary>
        /// Renders page pageindex of one class (the entry at cid_index in cids), as a listing page
        /// and/or a single page, then chooses the next step. With is_inhttp 1 it writes progress
        /// and either a completion message or a redirect script; with 0 it returns the next page
        /// number as a string, or "-1" when the class is finished.
        /// </summary>
        public string make_class_do(string cids,string cid_index,int pageindex,int is_inhttp)
        {
            //生成栏目html
            if (is_inhttp == 1)
            {
                Response.Write("生成classid=" + HttpUtility.HtmlEncode(cids.Split(',')[int.Parse(cid_index)]) + "中.....");
            }
            //生成栏目列表
            int pagecount = 1;
            // Reset so a count left on this thread by an earlier job cannot extend this class's
            // paging.
            c_pagecount = 1;
            int i = pageindex;//当前栏目页   

            string SiteID = "";
            //取得要操作的当前栏目
            string classid = cids.Split(',')[int.Parse(cid_index)];
             
            string sql = "";

            // Only generated classes whose type column equals 'lanmu' get a listing page here.
            sql = "Select * From " + WELVOZAConfig.dataTb_before + "_c_class where is_htmled=1 and classid='" + sql_str(classid) + "' and is_sysclass_or_link_or_danPage='lanmu'";
            DataTable dt_class = DbHelper.ExecuteTable(CommandType.Text, sql, null);
            if (dt_class.Rows.Count == 0)
            {


            }
            else
            {
                SiteID = dt_class.Rows[0]["SiteID"].ToString();
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, null);

                string classpage_template = dt_class.Rows[0]["classpage_template"].ToString(); 

                //是否为后台类型后台样本
                string rPath = "";
                //如果文件不存在则添加后台文件
                if (!File.Exists(HttpRuntime.AppDomainAppPath + rPath + classpage_template))
                {
                    file_rw cfile = new file_rw();
                    LabelMass LabelMass_New = new LabelMass("", classid, "", "", SiteID, 0, 0,0);
                    c_Model cm = new c_Model();
                    string webDir_1 = cm.get_setting_value("{JW_syssets_webdir}");
                    Regex r = new Regex(webDir_1, RegexOptions.Compiled);
                    string newurl = LabelMass_New.join_urla(LabelMass_New.getClassURL(classid));
                    newurl = rep_site_qianzhui(newurl);
                    string kpath = "";
                    for (int ii = 0; ii <= newurl.Split('/').Length - 2; ii++)
                    {
                        kpath = kpath + newurl.Split('/')[ii] + "/";
                    }
                    string kpath2 = HttpRuntime.AppDomainAppPath + kpath;
                    if (!Directory.Exists(kpath2))
                    {
                        Directory.CreateDirectory(kpath2);
                    }
                    // Each "_rep_page_" in the URL becomes the page number, e.g.
                    // "..._rep_page_.html" with pageindex 3 gives "...3.html"; the folder was
                    // derived before this swap.
                    newurl = newurl.Replace("_rep_page_", pageindex.ToString());
                    if (is_inhttp == 1)
                    {
                        Response.Write("<br>写入 ->" + HttpUtility.HtmlEncode(newurl));
                    }
                    cfile.write_a_file(newurl, "栏目[" + dt_class.Rows[0]["class_name"].ToString() + "](ID=" + dt_class.Rows[0]["classid"].ToString() + ")没有栏目模板或者设置的模板找不到,设置的模板路径= " + classpage_template + " ,请在栏目管理里设置");

                }
                else
                {
                    file_rw cfile = new file_rw();
                    string contents = cfile.read_a_file_utf8(rPath + classpage_template);


                    string str = contents;
                    string re1 = @"\{JW_[^\}]+\}";
                    Regex r1 = new Regex(re1, RegexOptions.Compiled);
                    Match m1 = r1.Match(str);

                    c_cid = classid;
                    c_siteid = SiteID;

                    while (m1.Success)
                    {
                        string val1 = m1.Value;

                        // Set before each replace so every paging label renders page i.
                        c_pageindex = i;
                        Regex r = new Regex(Regex.Escape(val1), RegexOptions.Multiline | RegexOptions.Compiled);
                        contents = r.Replace(contents, new MatchEvaluator(rep_per_match_class));

                        // The largest page count from any label decides how many pages this class
                        // gets.
                        if (c_pagecount > pagecount)
                        {
                            pagecount = c_pagecount;
                        }
                        m1 = r1.Match(contents);
                    }
             


                    c_Model cm = new c_Model();
                    string webDir_1 = cm.get_setting_value("{JW_syssets_webdir}");
                    cfile = new file_rw();
                    LabelMass LabelMass_New = new LabelMass("", classid, "", "", SiteID, 0, 0,0);
                    string newurl = LabelMass_New.join_urla(LabelMass_New.getClassURL(classid));

                    newurl = rep_site_qianzhui(newurl);


                    string kpath = "";
                    for (int ii = 0; ii <= newurl.Split('/').Length - 2; ii++)
                    {
                        kpath = kpath + newurl.Split('/')[ii] + "/";
                    }
                    string kpath2 = HttpRuntime.AppDomainAppPath + kpath;
                    if (!Directory.Exists(kpath2))
                    {
                        Directory.CreateDirectory(kpath2);
                    }
                    // pageindex and i hold the same value here, since i is only changed after both
                    // sections run.
                    newurl = newurl.Replace("_rep_page_", pageindex.ToString());
                    if (is_inhttp == 1)
                    {
                        Response.Write("<br>写入 ->" + HttpUtility.HtmlEncode(newurl));
                    }

                    // Same optional footer as on content pages, added before the final engine
                    // pass.
                    if (LabelMass_ext.is_shangyeban == 0)
                    {
                        contents += "<span style='font-size:10px:color:#cccccc'><br>本系统使用示例网站内容管理系统(商业版无此提示),版本:" + sys_vars.sys_ver + " " + RandomStr.CreateRadNum(3, false) + "</span>";
                    }

                    contents = Process_theTemplet.rep_tmp_engine_page(contents, c_cid, c_zt_id, c_newsid, c_siteid, classpage_template);


                    cfile.write_a_file(newurl, contents);
                }
            }


            // The second query looks for the same classid with type 'danpage'; since one column
            // value is compared, a given class row matches at most one of the two queries.
            SiteID = "";
            classid = cids.Split(',')[int.Parse(cid_index)];
            sql = "";

            sql = "Select * From " + WELVOZAConfig.dataTb_before + "_c_class where is_htmled=1 and classid='" + sql_str(classid) + "' and is_sysclass_or_link_or_danPage='danpage'";
            dt_class = DbHelper.ExecuteTable(CommandType.Text, sql, null);
            if (dt_class.Rows.Count == 0)
            {


            }
            else
            {
                SiteID = dt_class.Rows[0]["SiteID"].ToString();
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, null);

                string danPagehtml = dt_class.Rows[0]["danPagehtml"].ToString(); 
                // Single pages take their template from danPage_moban and their body from the
                // stored danPagehtml.
                string classpage_template = dt_class.Rows[0]["danPage_moban"].ToString(); 

                //是否为后台类型后台样本
                string rPath = "";
                //如果文件不存在则添加后台文件
                if (!File.Exists(HttpRuntime.AppDomainAppPath + rPath + classpage_template))
                {


                }
                else
                {
                    file_rw cfile = new file_rw();
                    string contents = cfile.read_a_file_utf8(rPath + classpage_template);

                    // The stored body is inserted first, so "{JW_" tags inside it are expanded by
                    // the loop below as well.
                    contents = contents.Replace("{#cont}", danPagehtml);


                    string str = contents;
                    string re1 = @"\{JW_[^\}]+\}";
                    Regex r1 = new Regex(re1, RegexOptions.Compiled);
                    Match m1 = r1.Match(str);
           
                    c_cid = classid;
                    c_siteid = SiteID;

                    while (m1.Success)
                    {
                        string val1 = m1.Value;

                        c_pageindex = i;
                        Regex r = new Regex(Regex.Escape(val1), RegexOptions.Multiline | RegexOptions.Compiled);
                        contents = r.Replace(contents, new MatchEvaluator(rep_per_match_class));

                        if (c_pagecount > pagecount)
                        {
                            pagecount = c_pagecount;
                        }
                        m1 = r1.Match(contents);
                    }
             

                    c_Model cm = new c_Model();
                    string webDir_1 = cm.get_setting_value("{JW_syssets_webdir}");
                    cfile = new file_rw();
                    LabelMass LabelMass_New = new LabelMass("", classid, "", "", SiteID, 0, 0,0);
                    string newurl = LabelMass_New.join_urla(LabelMass_New.getClassURL(classid));

                    newurl = rep_site_qianzhui(newurl);


                    string kpath = "";
                    for (int ii = 0; ii <= newurl.Split('/').Length - 2; ii++)
                    {
                        kpath = kpath + newurl.Split('/')[ii] + "/";
                    }
                    string kpath2 = HttpRuntime.AppDomainAppPath + kpath;
                    if (!Directory.Exists(kpath2))
                    {
                        Directory.CreateDirectory(kpath2);
                    }
                    // Uses i, which still equals pageindex at this point.
                    newurl = newurl.Replace("_rep_page_", i.ToString());
                    if (is_inhttp == 1)
                    {
                        Response.Write("<br>写入 ->" + HttpUtility.HtmlEncode(newurl));
                    }
                    if (LabelMass_ext.is_shangyeban == 0)
                    {
                        contents += "<span style='font-size:10px:color:#cccccc'><br>本系统使用示例网站内容管理系统(商业版无此提示),版本:" + sys_vars.sys_ver + " " + RandomStr.CreateRadNum(3, false) + "</span>";
                    }

                    // Unlike the listing branch, no Process_theTemplet pass runs before this
                    // write.
                    cfile.write_a_file(newurl, contents);


                }
            }

            // i is the page just rendered and pagecount the largest count any label reported. For
            // 3 pages, requests run with pageindex 1, 2, 3 and then 4; the request at 4 still
            // renders and writes, then finds 4 > 3 and moves to the next class at page 1. A class
            // with no matching rows keeps pagecount 1, so it takes pageindex 1 and then 2.
            if (i > pagecount)
            {
                // More classes remain: restart paging at page 1 for the next index.
                if (int.Parse(cid_index) < cids.Split(',').Length - 1)
                {
                    i = 1;
                    cid_index = (int.Parse(cid_index) + 1).ToString();

                    if (is_inhttp == 0)
                    {
                        return "-1";
                    }

                }

                if (is_inhttp == 0)
                {
                    return "-1";
                }
            }
            else
            {
                // More pages remain for this class, so the next step uses the following page
                // number.
                i++;
                if (is_inhttp == 0)
                {
                    return i.ToString();
                }
            }


            // Finished only when the last class is current and its pages are exhausted; after a
            // move to a new class i is 1, which never exceeds pagecount, so a redirect follows.
            if (cids.Split(',').Length == (int.Parse(cid_index) + 1) && i > pagecount)
            {
                //结束make_all_html
                if (is_inhttp == 1)
                {
                    Response.Write("生成html完成!,<a href=Ghtml_maker.aspx>返回</a>");
                    Response.End();

                }
            }
            else
            {
                if (is_inhttp == 1)
                {
                    // cids and cid_index are URL-encoded and JavaScript-escaped; i is a number and
                    // goes in as is.
                    Response.Write("<script language=javascript>self.location='Ghtml_maker.aspx?do=makeclass&cids=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(cids)) + "&cid_index=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(cid_index)) + "&pageindex=" + i + "';</script>");
                }
            }

            // In batch mode every path ends here; with is_inhttp 0 the method already returned
            // above.
            return "-1";
        }

    }
}
