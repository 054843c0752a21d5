/*
 * Serializable dictionary types: a file holds an untyped list; each entry pairs a Word with an
 * integer Pos.
 */
namespace KTDictSeg
{
    using System;
    using System.Collections;

    [Serializable]
    public class T_DictFile
    {
        public ArrayList Dicts = new ArrayList();
    }

    [Serializable]
    public class T_DictStruct
    {
        public string Word;
        public int Pos;
    }
}
