/*
 * Forwards category operations to an Ic_class object created by DataAccess and returns its results
 * unchanged, so callers never deal with reflection or the configured assembly.
 */
namespace WELVOZA.lib.dalFactoryCont
{
    using System.Data;
    using WELVOZA.lib.dalFactory;

    public class c_class
    {
        private WELVOZA.lib.dalFactory.Ic_class dal;

        public c_class()
        {
            // Each new c_class asks the factory for a fresh data object. A factory failure
            // surfaces here as an exception from the constructor.
            this.dal = DataAccess.CreateC_class();
        }

        public int add_aClass(string cname, string pclassid, string beizhu)
        {
            return this.dal.add_aClass(cname, pclassid, beizhu);
        }

        public int del_ascxClass(string i)
        {
            return this.dal.del_ascxClass(i);
        }

        public int del_ascxClass_finnaly(string i)
        {
            return this.dal.del_ascxClass_finnaly(i);
        }

        public DataTable get_childclass_list(string pid)
        {
            return this.dal.get_childclass_list(pid);
        }

        public DataTable get_class_info(string ID)
        {
            return this.dal.get_class_info(ID);
        }

        public string[] get_words_auto_list(string inputkey, int count, string biao, string title_name)
        {
            // The count and the table and column names pass through untouched; any limit or
            // validation is left to the data object.
            return this.dal.get_words_auto_list(inputkey, count, biao, title_name);
        }

        public int reok(string i)
        {
            return this.dal.reok(i);
        }

        public int update_aClass(string id, string cname, string pclassid, string beizhu)
        {
            return this.dal.update_aClass(id, cname, pclassid, beizhu);
        }
    }
}
