/*
 * Data access for a web-content collection feature. It stores collection projects and their list
 * and page URL settings, a timer settings table used as one row, per-field extraction rules, and
 * the content rows that collection produces. Many methods read their inputs from the current HTTP
 * request instead of from parameters, so they only work while a request is being handled. When a
 * project is saved, update_a_zhuanti writes or updates the project row and then adds or updates
 * one rule row for each model field that get_caiji_ziduans marks for collection. Collected items
 * are stored in two steps: caiji_add_cont creates the paired rows and returns their string key,
 * and caiji_update_ziduan_value then fills each field through that key.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using WELVOZA.lib.comm;
using WELVOZA.lib.model;
using WELVOZA.lib.dalFactoryDb;
using System.Data.Common;

namespace WELVOZA.lib.dalFactoryData
{
    /// <summary>
    /// Every table name is built by putting the Pre prefix in front of a fixed suffix, so all
    /// queries here depend on that prefix matching the installed tables.
    /// </summary>
    public class d_caijis : DbBase
    {
        /// <summary>
        /// Table suffix for collection projects. Some methods use this field and others use the
        /// literal "_c_spider". They reach the same table only while this public field keeps the
        /// value the constructor gives it.
        /// </summary>
        public string tbname = "";
        public d_caijis()
        { 
            // Set here so that get_zhuanti_list, get_a_zhuanti, get_caijixm_name, del_a_zhuanti
            // and the insert and edit paths of update_a_zhuanti all use the project table.
            tbname="_c_spider";
        }

        //取模型中需要采集的字段
        public DataTable get_caiji_ziduans(string modelID)
        {
            // Returns only the model's field registrations with is_caiji=1, sorted by cixu
            // ascending. update_a_zhuanti loops over this result to decide which rule rows to keep
            // in step, so changing the filter changes which rules get saved.
            string sqls = "Select * From " + Pre + "_c_model_ziduans_reg where model_id=@ID and is_caiji=1 order by cixu asc ";
            return DbHelper.ExecuteTable(CommandType.Text, sqls, welvozaDbParameter.make("@Id", modelID));
        }

        #region 一、采集项目管理

        public DataTable get_caiji_xiangmus()
        {
            // Lists every collection project with the highest id first. No filter is applied.
            string sqls = "Select * From " + Pre + "_c_spider  order by id desc ";
            return DbHelper.ExecuteTable(CommandType.Text, sqls, null);
        }

        public string get_caiji_sets_param(string param_name)
        {
            // The column name is placed directly into the SQL text, so param_name must be an
            // existing column of the timer table. Only the first returned row is read. When the
            // table has no rows the method returns an empty string rather than null.
            string sqls = "Select " + param_name + " From " + Pre + "_c_spider_timer ";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sqls, null);
            if (dt.Rows.Count > 0)
            {
                // ToString on a database null gives an empty string, so a row whose column is null
                // also returns "".
                return dt.Rows[0][param_name].ToString();
            }

            return "";
        }

        public void update_caiji_sets_param(string param_name, string valuea)
        {
            // There is no WHERE clause, so every row of the timer table gets the value. This works
            // as a single setting because update_a_cj_timer_set only inserts when the table is
            // empty. As in the getter, param_name must be a real column name.
            string sqls = "Update " + Pre + "_c_spider_timer set " + param_name + "=@v";
            DbHelper.ExecuteNonQuery(CommandType.Text, sqls, welvozaDbParameter.make("@v", valuea));
        }
        public DataTable get_models_list_by_cid(string classid)
        {
            // classid is a comma-separated list of class ids. Each one is looked up on its own,
            // and the model_typeid_list values of the classes that exist are joined into one comma
            // list.
            string[] ClassID_List = classid.Split(',');
            string cidlist = "";
            for (int i = 0; i < ClassID_List.Length; i++)
            {
                string sqls = "select * from " + Pre + "_c_class where classid=@classid";
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sqls, new DbParameter[] { welvozaDbParameter.make("@classid", ClassID_List[i]) });
                if (dt.Rows.Count > 0)
                {
                    // A separator is added only when both the list so far and the new value are
                    // non-empty. Example: classes 3 and 7 with lists "a,b" and "c" give "a,b,c",
                    // and a class with an empty list adds nothing. Class ids that are not found
                    // are skipped.
                    if (cidlist != "" && dt.Rows[0]["model_typeid_list"].ToString()!="" )
                        cidlist += ",";
                    cidlist += dt.Rows[0]["model_typeid_list"].ToString();
                }
            }
            // Callers get null, not an empty table, when none of the classes gives any model id,
            // so they must check for null.
            if (cidlist == "")
            {
                return null;
            }
            else
            {
                string[] mdids = cidlist.Split(',');
                string whids = "";
                // Each model id gets its own numbered parameter (@md0, @md1, …), so no id value is
                // placed in the SQL text. Continuing the example, "a,b,c" gives three parameters.
                DbParameter[] mdpms = new DbParameter[mdids.Length];
                for (int i = 0; i < mdids.Length; i++)
                {
                    whids = whids + "@md" + i + ",";
                    mdpms[i] = welvozaDbParameter.make("@md" + i, mdids[i]);
                }
                // Split always returns at least one element, so whids always ends with a comma at
                // this point. This step removes it, turning "@md0,@md1,@md2," into
                // "@md0,@md1,@md2" for the IN list.
                if (whids != "")
                {
                    if (whids.Substring(whids.Length - 1, 1) == ",")
                    {
                        whids = whids.Substring(0, whids.Length - 1);
                    }
                }
                // Only models with is_using=1 are returned. An id listed by more than one class
                // still gives one row, because IN matches each model once.
                String sql = "Select * From " + Pre + "_c_model_reg where is_using=1 and model_id in(" + whids + ")";
              
                return DbHelper.ExecuteTable(CommandType.Text, sql, mdpms);
            }
        }

        //专题列表
        public DataTable get_zhuanti_list()
        {
            // Uses tbname, so while the constructor's value stands this returns the same rows in
            // the same order as get_caiji_xiangmus.
            string sqls = "Select * From " + Pre +tbname+ " order by id desc";
            return DbHelper.ExecuteTable(CommandType.Text, sqls, null);
        }

        //获取一个项目资料
        public DataTable get_a_zhuanti(string id)
        {
            // Looks a project up by its string caiji_id, not by the numeric id column. The result
            // is a table that is empty when the key is not found.
            string sqls = "Select * From " + Pre + tbname+ " where caiji_id=@caiji_id";
            return DbHelper.ExecuteTable(CommandType.Text, sqls, new DbParameter[] { welvozaDbParameter.make("@caiji_id", id) });
        }
        /// <summary>
        /// Returns the project's xm_name, or an empty string when no row has that caiji_id.
        /// </summary>
        public string get_caijixm_name(string ID)
        {
            string sqls = "Select * From " + Pre + tbname + " where caiji_id=@ID";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sqls, new DbParameter[] { welvozaDbParameter.make("@Id", ID) });
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["xm_name"].ToString();
            }
            else
            {
                return "";
            }
        }


        //删除一个采集专题
        public int del_a_zhuanti(string id)
        {
            // Deletes the project row and then the rule rows linked to it through spider_id, which
            // holds the project's caiji_id. It returns 1 whether or not any row was found.
            string sqls = "";
            retDB rdb = welvozaDB.getconn();
            DbConnection dbConn = rdb.dbconn;
            
            sqls = "delete from  " + Pre + tbname + " where caiji_id=@caiji_id";
            DbHelper.ExecuteNonQuery(CommandType.Text, sqls, new DbParameter[] { welvozaDbParameter.make("@caiji_id", id) });
            // Rule rows are keyed by the caiji_id string, so the same id given to the first delete
            // removes the project's rules.
            sqls = "delete from  " + Pre + "_c_spider_ziduans_regex where spider_id=@spider_id";
            DbHelper.ExecuteNonQuery(CommandType.Text, sqls, new DbParameter[] { welvozaDbParameter.make("@spider_id", id) });
            
            return 1;
        }

        /// <summary>
        /// Reads a posted value by name and returns 1 only when the value is exactly "1". A
        /// missing, empty or different value gives 0; for example, "on" or "true" both give 0. Form
        /// checkboxes must therefore post the value 1.
        /// </summary>
        public int get_checkbox(string a)
        {
            string s = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request[a]))
            {
                s = HttpContext.Current.Request[a];
            }

            if (s == "1")
                return 1;
            else
                return 0;
        }
        /// <summary>
        /// Returns the whole timer settings table. The other methods treat it as holding at most
        /// one row.
        /// </summary>
        public DataTable get_cj_timer_set()
        {
            string sqls = "Select * From " + Pre + "_c_spider_timer";
            return DbHelper.ExecuteTable(CommandType.Text, sqls, null);
        }

        public string update_a_cj_timer_set(string id,string cids,string lm_cids)
        {
            
            // Form defaults: timer mode 1, hour 0 and interval 2, used when the request lacks the
            // field or it is empty.
            string tmode = "1";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["tmode"]))
            {
                tmode = HttpContext.Current.Request["tmode"];
            }
            string xm_time = "0";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["xm_time"]))
            {
                xm_time = HttpContext.Current.Request["xm_time"];
               
            }
            string xm_timer = "2";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["xm_timer"]))
            {
                xm_timer = HttpContext.Current.Request["xm_timer"];
            }
            
            int xm_timer_n;
            // Only the interval value is checked. Text that is not a number falls back to "2", and
            // the next check raises anything below 1 to 1. For example, "abc" becomes "2", and "0"
            // or "-5" becomes "1". tmode and xm_time are not checked, so non-numeric input there
            // throws FormatException in int.Parse below.
            if (!int.TryParse(xm_timer, out xm_timer_n))
            {
                xm_timer = "2";
            }
            if (int.Parse(xm_timer) < 1)
            {
                xm_timer = "1";
            }
            string sqls = "select * from " + Pre + "_c_spider_timer";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sqls, null);
            // An empty table gets an insert with a new numeric id, and any other state gets an
            // update. This keeps the table at one settings row, which the setters and getters
            // above rely on.
            if (dt.Rows.Count == 0)
            {
                // The new id comes from Public.getNumeId for the timer table's id column.
                int newid = Public.getNumeId("_c_spider_timer", "id"); 
                DbParameter[] pms = new DbParameter[7];
               
                pms[0] = welvozaDbParameter.make("@id", welvoza_dbtype.int_t, 4);
                pms[0].Value = newid;
                pms[1] = welvozaDbParameter.make("@isopen_timer", welvoza_dbtype.int_t, 4);
                // The timer's on/off flag comes from the "optm" form field through get_checkbox,
                // so it is 1 only when that field posted "1".
                pms[1].Value = get_checkbox("optm");
                pms[2] = welvozaDbParameter.make("@timer_mode", welvoza_dbtype.int_t, 4);
                pms[2].Value = int.Parse(tmode);
                pms[3] = welvozaDbParameter.make("@timer_hour", welvoza_dbtype.int_t, 4);
                pms[3].Value = int.Parse(xm_time);
                pms[4] = welvozaDbParameter.make("@timer_perlong", welvoza_dbtype.int_t, 4);
                pms[4].Value = int.Parse(xm_timer);
                // The two id lists are stored as ntext with a size equal to the string length, so
                // the parameter matches the passed value exactly.
                pms[5] = welvozaDbParameter.make("@caiji_xiangmus", welvoza_dbtype.ntext, cids.Length);
                pms[5].Value = cids;
                pms[6] = welvozaDbParameter.make("@lanmus_tohtml", welvoza_dbtype.ntext, lm_cids.Length);
                pms[6].Value = lm_cids;
                string sql = "insert into " + Pre + "_c_spider_timer(id,isopen_timer,timer_mode,timer_hour,timer_perlong,caiji_xiangmus,lanmus_tohtml) values(@id,@isopen_timer,@timer_mode,@timer_hour,@timer_perlong,@caiji_xiangmus,@lanmus_tohtml)";
                DbHelper.ExecuteNonQuery(CommandType.Text, sql, pms);
            }
            else
            {
                // The update path sets the same six values as the insert, without the id. Because
                // there is no WHERE clause, every row is updated.
                DbParameter[] pms = new DbParameter[6];
                pms[0] = welvozaDbParameter.make("@isopen_timer", welvoza_dbtype.int_t, 4);
                pms[0].Value = get_checkbox("optm");
                pms[1] = welvozaDbParameter.make("@timer_mode", welvoza_dbtype.int_t, 4);
                pms[1].Value = int.Parse(tmode);
                pms[2] = welvozaDbParameter.make("@timer_hour", welvoza_dbtype.int_t, 4);
                pms[2].Value = int.Parse(xm_time);
                pms[3] = welvozaDbParameter.make("@timer_perlong", welvoza_dbtype.int_t, 4);
                pms[3].Value = int.Parse(xm_timer);
                pms[4] = welvozaDbParameter.make("@caiji_xiangmus", welvoza_dbtype.ntext, cids.Length);
                pms[4].Value = cids;
                pms[5] = welvozaDbParameter.make("@lanmus_tohtml", welvoza_dbtype.ntext, lm_cids.Length);
                pms[5].Value = lm_cids;
                string sql = "Update " + Pre + "_c_spider_timer set isopen_timer=@isopen_timer,timer_mode=@timer_mode,timer_hour=@timer_hour,timer_perlong=@timer_perlong,caiji_xiangmus=@caiji_xiangmus,lanmus_tohtml=@lanmus_tohtml";
                DbHelper.ExecuteNonQuery(CommandType.Text, sql, pms);
            }
            // Always returns "1" when no exception occurs. Callers cannot tell an insert from an
            // update.
            return "1";
        }
        
        //修改/创建任务
        public string update_a_zhuanti(string id, string cids,string model_id)
        {

            // Saves a collection project and returns a status string. "1" means saved, "2" means
            // the name is used by another project, "3" means the start URL is used by another
            // project, and any other text is a message to show to the user. An empty id means
            // create, and any other id means edit the project with that caiji_id. Every text
            // setting is read from the request and defaults to an empty string.
            string xm_name = "";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["xm_name"]))
            {
                xm_name = HttpContext.Current.Request["xm_name"];
            }
            string WebEncode = "";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["WebEncode"]))
            {
                WebEncode = HttpContext.Current.Request["WebEncode"];
            }
            string StartUrl = "";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["StartUrl"]))
            {
                StartUrl = HttpContext.Current.Request["StartUrl"];
            }
            string ListArea = "";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["ListArea"]))
            {
                ListArea = HttpContext.Current.Request["ListArea"];
            }
            string PageUrl = "";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["PageUrl"]))
            {
                PageUrl = HttpContext.Current.Request["PageUrl"];
            }
            string NextListUrl = "";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["NextListUrl"]))
            {
                NextListUrl = HttpContext.Current.Request["NextListUrl"];
            }
            string NextPageUrl = "";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["NextPageUrl"]))
            {
                NextPageUrl = HttpContext.Current.Request["NextPageUrl"];
            }
            string Filter = "";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["Filter"]))
            {
                Filter = HttpContext.Current.Request["Filter"];
            }
            
            string DownImg = "0";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["DownImg"]))
            {
                // DownImg and isDesc become "1" only when the posted value is exactly "1"; any
                // other value leaves "0". GatherNum is used as posted, so a non-numeric count
                // throws FormatException when it is parsed later.
                if (HttpContext.Current.Request["DownImg"] == "1") DownImg = HttpContext.Current.Request["DownImg"];
            }
            string isDesc = "0";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["isDesc"]))
            {
                if (HttpContext.Current.Request["isDesc"] == "1") isDesc = HttpContext.Current.Request["isDesc"];
            }
            string GatherNum = "0";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["GatherNum"]))
            {
                GatherNum = HttpContext.Current.Request["GatherNum"];
            }
            // Validation runs before any database access, so a missing name or a bad URL returns
            // without writing anything.
            if (xm_name == "")
            {
                return "请输入采集项目名";
            }
           
            if (StartUrl.Length >= 7)
            {
                if(StartUrl.Substring(0,7)!="http://"&&StartUrl.Substring(0,7)!="https:/")
                    return "列表开始地址需要http://开头";
            }
            else
            {
                 return "列表开始地址需要http://开头";
            }
           

           

            string caiji_id = "";
            if (id == "")
            {

                // The create path checks for duplicates against the whole table. A matching name
                // returns "2" before the URL is checked, so a project that matches on both reports
                // only "2".
                string sql0 = "select * from " + Pre + "_c_spider where xm_name=@xm_name";
                DataTable dt0 = DbHelper.ExecuteTable(CommandType.Text, sql0, new DbParameter[] { welvozaDbParameter.make("@xm_name", xm_name) });
                if (dt0.Rows.Count > 0)
                {
                    return "2";
                }
                sql0 = "select * from " + Pre + "_c_spider where StartUrl=@StartUrl";
                dt0 = DbHelper.ExecuteTable(CommandType.Text, sql0, new DbParameter[] { welvozaDbParameter.make("@StartUrl", StartUrl) });
                if (dt0.Rows.Count > 0)
                {
                    return "3";
                }

                // A new project gets two ids: a random string caiji_id, which is the key used by
                // the other methods and by the rule rows, and a numeric id.
                string rndid = Public.getRndId(tbname, "caiji_id");
                int newid = Public.getNumeId(tbname, "id");
               
                caiji_id = rndid;
                // The 28 parameters follow the column order of the insert statement below. IsOK
                // always starts at 0. The twelve flag values after GatherNum each come from
                // get_checkbox, so each is 0 unless its form field posted "1".
                DbParameter[] pms = new DbParameter[28];
                pms[0] = welvozaDbParameter.make("@id", welvoza_dbtype.int_t, 4);
                pms[0].Value = newid;
                pms[1] = welvozaDbParameter.make("@caiji_id", welvoza_dbtype.NVarChar, 50);
                pms[1].Value = rndid;
                pms[2] = welvozaDbParameter.make("@xm_name", welvoza_dbtype.NVarChar, 200);
                pms[2].Value = xm_name;
                pms[3] = welvozaDbParameter.make("@xm_classid_list", welvoza_dbtype.ntext, cids.Length);
                pms[3].Value = cids;
                pms[4] = welvozaDbParameter.make("@xm_modelid", welvoza_dbtype.NVarChar, 200);
                pms[4].Value = model_id;
                pms[5] = welvozaDbParameter.make("@WebEncode", welvoza_dbtype.NVarChar, 200);
                pms[5].Value = WebEncode;
                pms[6] = welvozaDbParameter.make("@StartUrl", welvoza_dbtype.ntext, StartUrl .Length);
                pms[6].Value = StartUrl;
                pms[7] = welvozaDbParameter.make("@ListArea", welvoza_dbtype.ntext, ListArea.Length);
                pms[7].Value = ListArea;
                pms[8] = welvozaDbParameter.make("@PageUrl", welvoza_dbtype.ntext, PageUrl.Length);
                pms[8].Value = PageUrl;
                pms[9] = welvozaDbParameter.make("@NextListUrl", welvoza_dbtype.ntext, NextListUrl.Length);
                pms[9].Value = NextListUrl;
                pms[10] = welvozaDbParameter.make("@NextPageUrl", welvoza_dbtype.ntext, NextPageUrl.Length);
                pms[10].Value = NextPageUrl;
                pms[11] = welvozaDbParameter.make("@IsOK", welvoza_dbtype.int_t, 4);
                pms[11].Value = 0;
                pms[12] = welvozaDbParameter.make("@Filter", welvoza_dbtype.ntext, Filter.Length);
                pms[12].Value = Filter;
                pms[13] = welvozaDbParameter.make("@DownImg", welvoza_dbtype.int_t, 4);
                pms[13].Value = int.Parse(DownImg);
                pms[14] = welvozaDbParameter.make("@isDesc", welvoza_dbtype.int_t, 4);
                pms[14].Value = int.Parse(isDesc);
                pms[15] = welvozaDbParameter.make("@GatherNum", welvoza_dbtype.int_t, 4);
                pms[15].Value = int.Parse(GatherNum);
                pms[16] = welvozaDbParameter.make("@Script_Iframe", welvoza_dbtype.int_t, 4);
                pms[16].Value = get_checkbox("ChkIframe");
                pms[17] = welvozaDbParameter.make("@Script_Object", welvoza_dbtype.int_t, 4);
                pms[17].Value = get_checkbox("ChkObject");
                pms[18] = welvozaDbParameter.make("@Script_Script", welvoza_dbtype.int_t, 4);
                pms[18].Value = get_checkbox("ChkScript");
                pms[19] = welvozaDbParameter.make("@Script_Div", welvoza_dbtype.int_t, 4);
                pms[19].Value = get_checkbox("ChkDiv");
                pms[20] = welvozaDbParameter.make("@Script_Table", welvoza_dbtype.int_t, 4);
                pms[20].Value = get_checkbox("ChkTable");
                pms[21] = welvozaDbParameter.make("@Script_Span", welvoza_dbtype.int_t, 4);
                pms[21].Value = get_checkbox("ChkSpan");
                pms[22] = welvozaDbParameter.make("@Script_Img", welvoza_dbtype.int_t, 4);
                pms[22].Value = get_checkbox("ChkImg");
                pms[23] = welvozaDbParameter.make("@Script_Font", welvoza_dbtype.int_t, 4);
                pms[23].Value = get_checkbox("ChkFont");
                pms[24] = welvozaDbParameter.make("@Script_A", welvoza_dbtype.int_t, 4);
                pms[24].Value = get_checkbox("ChkA");
                pms[25] = welvozaDbParameter.make("@Script_Html", welvoza_dbtype.int_t, 4);
                pms[25].Value = get_checkbox("ChkHtml");
                pms[26] = welvozaDbParameter.make("@isAutoShenhe", welvoza_dbtype.int_t, 4);
                pms[26].Value = get_checkbox("isAutoShenhe");
                pms[27] = welvozaDbParameter.make("@isweiyc", welvoza_dbtype.int_t, 4);
                pms[27].Value = get_checkbox("isweiyc");
                string sql = "insert into " + Pre + tbname + "(id,caiji_id,xm_name,xm_classid_list,xm_modelid,WebEncode,StartUrl,ListArea,PageUrl,NextListUrl,NextPageUrl,IsOK,Filter,DownImg,isDesc,GatherNum,Script_Iframe,Script_Object,Script_Script,Script_Div,Script_Table,Script_Span,Script_Img,Script_Font,Script_A,Script_Html,isAutoShenhe,isweiyc) values(@id,@caiji_id,@xm_name,@xm_classid_list,@xm_modelid,@WebEncode,@StartUrl,@ListArea,@PageUrl,@NextListUrl,@NextPageUrl,@IsOK,@Filter,@DownImg,@isDesc,@GatherNum,@Script_Iframe,@Script_Object,@Script_Script,@Script_Div,@Script_Table,@Script_Span,@Script_Img,@Script_Font,@Script_A,@Script_Html,@isAutoShenhe,@isweiyc)";
                DbHelper.ExecuteNonQuery(CommandType.Text, sql, pms);
            }
            else
            {
                // When editing, the duplicate checks leave out the project itself
                // (caiji_id<>@caiji_id), so saving an unchanged name or URL does not report a
                // conflict.
                caiji_id = id;
                string sql0 = "select * from " + Pre + tbname + " where xm_name=@xm_name and caiji_id<>@caiji_id";
                DataTable dt0 = DbHelper.ExecuteTable(CommandType.Text, sql0, new DbParameter[] { welvozaDbParameter.make("@xm_name", xm_name), welvozaDbParameter.make("@caiji_id", id) });
                if (dt0.Rows.Count > 0)
                {
                    return "2";
                }
                sql0 = "select * from " + Pre + tbname + " where StartUrl=@StartUrl and caiji_id<>@caiji_id";
                dt0 = DbHelper.ExecuteTable(CommandType.Text, sql0, new DbParameter[] { welvozaDbParameter.make("@StartUrl", StartUrl), welvozaDbParameter.make("@caiji_id", id) });
                if (dt0.Rows.Count > 0)
                {
                    return "3";
                }
                // cnt fills the first 25 slots in the same order as the SET list, and caiji_id
                // goes in the last slot for the WHERE clause, which makes 26 in total. IsOK is not
                // in the update, so editing keeps its stored value.
                DbParameter[] pms = new DbParameter[26];
                int cnt = 0;

                pms[cnt] = welvozaDbParameter.make("@xm_name", welvoza_dbtype.NVarChar, 200);
                pms[cnt].Value = xm_name;
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@xm_classid_list", welvoza_dbtype.ntext, cids.Length);
                pms[cnt].Value = cids;
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@xm_modelid", welvoza_dbtype.NVarChar, 200);
                pms[cnt].Value = model_id;
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@WebEncode", welvoza_dbtype.NVarChar, 200);
                pms[cnt].Value = WebEncode;
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@StartUrl", welvoza_dbtype.ntext, StartUrl.Length);
                pms[cnt].Value = StartUrl;
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@ListArea", welvoza_dbtype.ntext, ListArea.Length);
                pms[cnt].Value = ListArea;
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@PageUrl", welvoza_dbtype.ntext, PageUrl.Length);
                pms[cnt].Value = PageUrl;
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@NextListUrl", welvoza_dbtype.ntext, NextListUrl.Length);
                pms[cnt].Value = NextListUrl;
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@NextPageUrl", welvoza_dbtype.ntext, NextPageUrl.Length);
                pms[cnt].Value = NextPageUrl;
                cnt++;
                
                pms[cnt] = welvozaDbParameter.make("@Filter", welvoza_dbtype.ntext, Filter.Length);
                pms[cnt].Value = Filter;
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@DownImg", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = int.Parse(DownImg);
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@isDesc", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = int.Parse(isDesc);
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@GatherNum", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = int.Parse(GatherNum);
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_Iframe", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkIframe");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_Object", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkObject");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_Script", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkScript");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_Div", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkDiv");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_Table", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkTable");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_Span", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkSpan");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_Img", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkImg");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_Font", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkFont");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_A", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkA");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@Script_Html", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("ChkHtml");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@isAutoShenhe", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("isAutoShenhe");
                cnt++;
                pms[cnt] = welvozaDbParameter.make("@isweiyc", welvoza_dbtype.int_t, 4);
                pms[cnt].Value = get_checkbox("isweiyc");
                cnt++;

                pms[cnt] = welvozaDbParameter.make("@caiji_id", welvoza_dbtype.NVarChar, 50);
                pms[cnt].Value = id;
                string sql = "Update " + Pre + tbname + " set xm_name=@xm_name,xm_classid_list=@xm_classid_list,xm_modelid=@xm_modelid,WebEncode=@WebEncode,StartUrl=@StartUrl,ListArea=@ListArea,PageUrl=@PageUrl,NextListUrl=@NextListUrl,NextPageUrl=@NextPageUrl,Filter=@Filter,DownImg=@DownImg,isDesc=@isDesc,GatherNum=@GatherNum,Script_Iframe=@Script_Iframe,Script_Object=@Script_Object,Script_Script=@Script_Script,Script_Div=@Script_Div,Script_Table=@Script_Table,Script_Span=@Script_Span,Script_Img=@Script_Img,Script_Font=@Script_Font,Script_A=@Script_A,Script_Html=@Script_Html,isAutoShenhe=@isAutoShenhe,isweiyc=@isweiyc where caiji_id=@caiji_id";
                DbHelper.ExecuteNonQuery(CommandType.Text, sql, pms);
            }


            //更新专题的字段对应方法
            DataTable dt = get_caiji_ziduans(model_id);
            // After the project is saved, one rule row per collectable field of the model is kept
            // in step. The row is keyed by spider_id (this project's caiji_id) and ziduan_id, and
            // its text comes from the form field "cj_setvar_" followed by the field id. If the
            // form lacks that field, taking Length of the missing value throws, after the project
            // row has already been written.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string sql = "select * from " + Pre + "_c_spider_ziduans_regex where spider_id=@spider_id and ziduan_id=@ziduan_id";
                DataTable dt2 = DbHelper.ExecuteTable(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@spider_id", caiji_id), welvozaDbParameter.make("@ziduan_id", dt.Rows[i]["ziduan_id"].ToString()) });
                // An existing rule row for this project and field is updated in place, so saving
                // again never creates a second rule for the same field.
                if (dt2.Rows.Count > 0)
                {

                    DbParameter[] pms = new DbParameter[3];
                    pms[0] = welvozaDbParameter.make("@ziduan_regex", welvoza_dbtype.ntext, HttpContext.Current.Request["cj_setvar_" + dt.Rows[i]["ziduan_id"].ToString()].Length);
                    pms[0].Value = HttpContext.Current.Request["cj_setvar_" + dt.Rows[i]["ziduan_id"].ToString()];
                    pms[1] = welvozaDbParameter.make("@spider_id", caiji_id);
                    pms[2] = welvozaDbParameter.make("@ziduan_id", dt.Rows[i]["ziduan_id"].ToString());
                    string sql2 = "Update " + Pre + "_c_spider_ziduans_regex set ziduan_regex=@ziduan_regex  where spider_id=@spider_id and ziduan_id=@ziduan_id";
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql2, pms);

                }
                else
                {
                    // A new rule row gets a random set_id and a numeric Id from Public, just as
                    // projects do.
                    string rndid = Public.getRndId("_c_spider_ziduans_regex", "set_id");
                    int newid = Public.getNumeId("_c_spider_ziduans_regex", "Id"); 
                    DbParameter[] pms = new DbParameter[5];
                    pms[0] = welvozaDbParameter.make("@Id", welvoza_dbtype.int_t, 4);
                    pms[0].Value = newid;
                    pms[1] = welvozaDbParameter.make("@set_id", welvoza_dbtype.NVarChar, 50);
                    pms[1].Value = rndid ;
                    pms[2] = welvozaDbParameter.make("@spider_id", welvoza_dbtype.NVarChar, 50);
                    pms[2].Value = caiji_id;
                    pms[3] = welvozaDbParameter.make("@ziduan_id", welvoza_dbtype.NVarChar, 50);
                    pms[3].Value = dt.Rows[i]["ziduan_id"].ToString();
                    pms[4] = welvozaDbParameter.make("@ziduan_regex", welvoza_dbtype.ntext, HttpContext.Current.Request["cj_setvar_" + dt.Rows[i]["ziduan_id"].ToString()].Length);
                    pms[4].Value = HttpContext.Current.Request["cj_setvar_" + dt.Rows[i]["ziduan_id"].ToString()];
                    string sql2 = "insert into " + Pre + "_c_spider_ziduans_regex(Id,set_id,spider_id,ziduan_id,ziduan_regex) values(@Id,@set_id,@spider_id,@ziduan_id,@ziduan_regex)";
                    DbHelper.ExecuteNonQuery(CommandType.Text, sql2, pms);

                }


            }
            return "1";
        }

        //取字段的采集规则
        public string get_caiji_ziduans_regex(string spider_id, string ziduan_id)
        {
            // Returns the stored rule text for one project and field, or an empty string when no
            // rule row exists.
            string sqls = "Select * From " + Pre +"_c_spider_ziduans_regex where spider_id=@spider_id and ziduan_id=@ziduan_id";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sqls, new DbParameter[] { welvozaDbParameter.make("@spider_id", spider_id), welvozaDbParameter.make("@ziduan_id", ziduan_id) });
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["ziduan_regex"].ToString();

            }
            return "";
        }

        //最后采集时间
        public void update_caiji_last_time(string caiji_id)
        {
            // The time is stored as DateTime.Now converted with ToString, so its text format
            // follows the server's current culture settings.
            string sqls = "update [" + Pre + "_c_spider] set last_caiji_time=@v where caiji_id=@caiji_id";
             DbHelper.ExecuteNonQuery(CommandType.Text, sqls, new DbParameter[] { welvozaDbParameter.make("@v", DateTime.Now.ToString()), welvozaDbParameter.make("@caiji_id", caiji_id) });
        }

        #endregion
        #region 二、采集入库
            //采集发布
       
public string caiji_add_cont( string ext_tb_name, string model_id)
{
	// Creates one collected item. The random string key is stored as both n_cont_id and
	// n_cont_id_in_model, and both flags start at 0. The same numeric id and string key are then
	// used for the row in the model's extension table. The returned key is what
	// caiji_update_ziduan_value expects as infoid.
	string n_cont_id = Public.getRndId("_c_cont", "n_cont_id");
    int id = Public.getNumeId("_c_cont", "id");
	//添加内容			
	string sql0 = "insert into [" + Pre + "_c_cont](id,n_cont_id,n_model_typeid,n_cont_id_in_model,n_is_htmled_update,n_isrecyle) values(" + id.ToString() + ",'" + n_cont_id.ToString() + "',@model_id,'" + n_cont_id + "',0,0)";
	DbHelper.ExecuteNonQuery(CommandType.Text, sql0, new DbParameter[] { welvozaDbParameter.make("@model_id", model_id) });
	
	// The extension row holds only id and info_id at first. Field values are written afterward
	// with caiji_update_ziduan_value, one call per field.
	string sql1 = "insert into [" + ext_tb_name + "](id,info_id) values(" + id.ToString() + ",'" + n_cont_id.ToString() + "')";
	DbHelper.ExecuteNonQuery(CommandType.Text, sql1, null);
			
	return n_cont_id;
}

/// <summary>
/// Writes one field value of a collected item. zd_name is placed directly into the SQL text, so it
/// must be an existing column of ext_tb_name, while the value itself is passed as a parameter.
/// </summary>
public string caiji_update_ziduan_value(string ext_tb_name, string zd_name, string zd_name_value, string infoid)
{
	string sql0 = "";
	// The main content table, named with WELVOZAConfig.dataTb_before plus "_c_cont", is keyed by
	// n_cont_id. Any other table is treated as an extension table keyed by info_id. Both columns
	// hold the key that caiji_add_cont returned.
	if(ext_tb_name==WELVOZAConfig.dataTb_before+"_c_cont"){
		sql0 = "update [" + ext_tb_name + "] set " + zd_name + "=@v where n_cont_id=@infoid";
        DbHelper.ExecuteNonQuery(CommandType.Text, sql0, new DbParameter[] { welvozaDbParameter.make("@v",zd_name_value), welvozaDbParameter.make("@infoid", infoid) });
	}else{
		sql0 = "update [" + ext_tb_name + "] set " + zd_name + "=@v where info_id=@infoid";
        DbHelper.ExecuteNonQuery(CommandType.Text, sql0, new DbParameter[] { welvozaDbParameter.make("@v", zd_name_value), welvozaDbParameter.make("@infoid", infoid) });

	}

	// Returns "1" whether or not any row matched infoid.
	return "1";
}
#endregion


    }
}
