// Stand-in for the outside article extractor of Net.LikeShow.ContentAnalyze (Html, CommonAnalyze,
// Document), which is not to be had: it hands the extraction on to SmartReader (NuGet, a port of
// Readability). Document.Doc is the main text, its paragraphs joined by <br>.
// SmartReader's AngleSharp registers System.Text.Encoding.CodePages, whose answer for code page 0
// (the ANSI one, asked by HttpListener and others) calls kernel32 and throws under Mono: a provider
// registered first keeps code page 0 on Encoding.Default, as it is without that package.
using System;
using System.Collections.Generic;
using System.Text;

namespace Net.LikeShow.ContentAnalyze
{
    /// <summary>
    /// 一个网页: 源码和地址
    /// </summary>
    public class Html
    {
        public string Web { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// 抽取结果: 标题, 正文, 发布时间(没有时为 null)
    /// </summary>
    public class Document
    {
        public string Title { get; set; }
        public string Doc { get; set; }
        public string UpTime { get; set; }
    }

    public class CommonAnalyze
    {
        private Html html;

        private class AnsiCodePage : EncodingProvider
        {
            public override Encoding GetEncoding(int codepage)
            {
                return codepage == 0 ? Encoding.Default : null;
            }

            public override Encoding GetEncoding(string name)
            {
                return null;
            }
        }

        static CommonAnalyze()
        {
            Encoding.RegisterProvider(new AnsiCodePage());
        }

        public void LoadHtml(Html html)
        {
            this.html = html;
        }

        public Document GetResult()
        {
            SmartReader.Article article = new SmartReader.Reader(html.Url, html.Web ?? "").GetArticle();
            List<string> paras = new List<string>();
            foreach (string line in (article.TextContent ?? "").Split('\n'))
            {
                if (line.Trim() != "")
                    paras.Add(line.Trim());
            }
            Document doc = new Document();
            doc.Title = article.Title ?? "";
            doc.Doc = string.Join("<br>", paras.ToArray());
            if (article.PublicationDate.HasValue)
                doc.UpTime = article.PublicationDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
            return doc;
        }
    }
}
