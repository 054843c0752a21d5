/*
 * Pairs a list of command captions with the program names invoked for those commands.
 */
using System.Collections;

namespace ScriptRunner
{
    internal struct CommandList
    {
        public ArrayList Captions; //命令列表标题
        public ArrayList Commands; //命令列表项，执行时调用的程序名
    }
}
