using WELVOZA.lib.model;

namespace WELVOZA.lib.dalFactory
{
    /// <summary>
    /// ascx控件必须实现的共有接口方法
    /// </summary>
    public interface I_admin_ascx_method
    {
        /// <summary>
        /// 初始化控件
        /// </summary>
        /// <param name="ziduan_id"></param>
        /// <param name="info_id"></param>
        /// <param name="input_data"></param>
        /// <param name="init_mode"></param>
        void init_data(string ziduan_id, string info_id, string input_data, int init_mode);

        /// <summary>
        /// 得到数据，供输出到指定的地方
        /// </summary>
        /// <param name="ziduan_id"></param>
        /// <param name="info_id"></param>
        /// <returns></returns>
        string save_data(string ziduan_id, string info_id);

        /// <summary>
        /// 获取指定输出的结果
        /// </summary>
        /// <param name="ziduan_id"></param>
        /// <param name="info_id"></param>
        /// <param name="input_data"></param>
        /// <returns></returns>
        string get_showmode_output(string ziduan_id, string info_id, string input_data);

        /// <summary>
        /// 输出此控件的编码标记
        /// </summary>
        /// <returns></returns>
        string echo_my_ascx_sn_key();
    }
}
