/*
 * Static entry point for paged queries. It gets an IPagination from DataAccess.CreatePagination
 * and passes every argument straight through, returning its table and filling the record and page
 * counts.
 */
using System.Data;
using System.Data.Common;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryDb;
using System.Data.OleDb;
namespace WELVOZA.lib.dalFactoryCont
{
    /// <summary>
    /// 实现数据的分页
    /// </summary>

    public class Pagination
    {
        public Pagination()
        {
        }
        public static DataTable GetPage(string PageName, int PageIndex, int PageSize, out int RecordCount, out int PageCount, DbParameter[] SqlCondition, string k, int _isRecyle_show)
        {
            IPagination DAL = DataAccess.CreatePagination();
            return DAL.GetPage(PageName, PageIndex, PageSize, out RecordCount, out PageCount, SqlCondition, k, _isRecyle_show);
        }
    }
}
