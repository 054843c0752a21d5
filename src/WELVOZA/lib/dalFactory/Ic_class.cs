/*
 * Declares the same eight operations, with identical signatures, that begin Iacsx_class: adding,
 * updating, deleting and fetching entries, listing the children of a parent id, and returning an
 * autocomplete word list. Lookups return a DataTable, the word list a string array, and the other
 * calls return int.
 */
using System.Data;
using WELVOZA.lib.model;

namespace WELVOZA.lib.dalFactory
{
    public interface Ic_class
    {
        int del_ascxClass(string i);
        int add_aClass(string cname, string pclassid, string beizhu);
        DataTable get_class_info(string ID);
        int update_aClass(string id, string cname, string pclassid, string beizhu);
        DataTable get_childclass_list(string pid);
        int del_ascxClass_finnaly(string i);
        int reok(string i);
        string[] get_words_auto_list(string inputkey, int count, string biao, string title_name);
    }
}
