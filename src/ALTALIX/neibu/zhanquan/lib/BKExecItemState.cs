/*
 * Defines three integer-backed states for an execution item, numbered 0 to 2.
 */
namespace ALTALIX.neibu.zhanquan.lib
{
    public enum BKExecItemState
    {
        待执行 = 0,
        完成 = 1,
        出错 = 2
    }
}
