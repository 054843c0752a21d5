/*
 * Declares two-way conversion between Chinese characters and pinyin, each direction returning a
 * string array.
 */
namespace Sys.Text
{
    /// <summary>
    /// 汉字与拼音互相转换
    /// </summary>
    public interface IPinYinHanZi
    {
        string[] HanZiToPinYin(string HanZi);
        string[] PinYinToHanZi(string PinYin);
    }
}
