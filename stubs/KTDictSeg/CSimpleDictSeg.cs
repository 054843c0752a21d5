// Stand-in for the outside word segmenter KTDictSeg.CSimpleDictSeg, which is not to be had: it hands
// the segmenting on to jieba.NET (NuGet), whose Resources/ folder (dict.txt, stopwords.txt) sits
// beside its dll. Word lists (*.txt, jieba's user-dictionary form) found in DictPath are added to it.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using JiebaNet.Segmenter;

namespace KTDictSeg
{
    public class CSimpleDictSeg
    {
        private JiebaSegmenter seg;
        private HashSet<string> stopWords;

        /// <summary>
        /// 字典所在的目录
        /// </summary>
        public string DictPath { get; set; }

        /// <summary>
        /// 是否去掉停用词(jieba 的 stopwords.txt)
        /// </summary>
        public bool FilterStopWords { get; set; }

        /// <summary>
        /// 是否识别词典里没有的词(人名等),即 jieba 的 HMM 新词发现
        /// </summary>
        public bool MatchName { get; set; }

        public void LoadDict()
        {
            seg = new JiebaSegmenter();
            if (DictPath != null && Directory.Exists(DictPath))
            {
                foreach (string f in Directory.GetFiles(DictPath, "*.txt"))
                {
                    seg.LoadUserDict(f);
                }
            }
            stopWords = new HashSet<string>(File.ReadAllLines(ConfigManager.StopWordsFile));
        }

        /// <summary>
        /// 分词,返回词(string)的列表
        /// </summary>
        public ArrayList Segment(string text)
        {
            ArrayList words = new ArrayList();
            lock (seg)
            {
                foreach (string w in seg.Cut(text, false, MatchName))
                {
                    if (!(FilterStopWords && stopWords.Contains(w.Trim())))
                    {
                        words.Add(w);
                    }
                }
            }
            return words;
        }
    }
}
