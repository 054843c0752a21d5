/*
 * Declares a delegate that takes a word list and two other ArrayLists and returns bool.
 */
using System.Collections;

namespace FTAlgorithm
{
    public delegate bool CompareByPosFunc(ArrayList words, ArrayList pre, ArrayList cur);
}
