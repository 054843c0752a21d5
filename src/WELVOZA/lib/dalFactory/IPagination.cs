using System.Data;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.model;
using System.Data.Common;
using WELVOZA.lib.comm;

namespace WELVOZA.lib.dalFactory
{
    /// <summary>
    /// IPagination业务逻辑类
    /// </summary>
    public interface IPagination
    {
        /// <summary>
        /// 将分页逻辑抽象出来，服务器端做分页，将当前页的数据集返回
        /// </summary>
        /// <param name="PageName">分页的表名或视图名</param>
        /// <param name="PageIndex">当前页的索引，使用时自动作减1处理</param>
        /// <param name="PageSize">当前页的大小</param>
        /// <param name="RecordCount">记录总数</param>
        /// <param name="PageCount">总页数</param>
        /// <param name="SqlCondition">条件数组</param>
        /// <param name="k">关键字</param>
        /// <param name="_isRecyle_show">是否显示回收站数据 0 显示正常非回收站数据 1 显示回收站数据</param>
        /// <returns>返回指定页的数据</returns>
        DataTable GetPage(string PageName, int PageIndex, int PageSize, out int RecordCount, out int PageCount, DbParameter[] SqlCondition, string k, int _isRecyle_show);
    }
}
