// Stand-in for the outside word splitter Net.LikeShow.ContentAnalyze.Spliter, which is not to be had:
// it hands the splitting on to jieba.NET (NuGet), whose Resources/ folder sits beside its dll.
using System.Collections.Generic;
using JiebaNet.Segmenter;

namespace Net.LikeShow.ContentAnalyze
{
    public static class Spliter
    {
        private static readonly JiebaSegmenter seg = new JiebaSegmenter();

        /// <summary>
        /// Splits a Chinese text into words, dropping blanks.
        /// </summary>
        public static string[] DoSplit(string text)
        {
            List<string> words = new List<string>();
            lock (seg)
            {
                foreach (string w in seg.Cut(text ?? ""))
                {
                    if (w.Trim().Length > 0)
                    {
                        words.Add(w.Trim());
                    }
                }
            }
            return words.ToArray();
        }
    }
}
