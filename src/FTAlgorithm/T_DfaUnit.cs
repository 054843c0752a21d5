/*
 * Plain node with a character, a flag, a word, a tag and two links to other nodes.
 */
using System;

namespace FTAlgorithm
{
    internal class T_DfaUnit
    {
        public T_DfaUnit Childs;
        public T_DfaUnit NextFriend;
        public string QuitWord;
        public object Tag;
        public char Char;
        public bool NeedTrans;
    }
}
