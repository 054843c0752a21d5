/*
 * Declares a rule applied to a word list at an index, which fills a result list.
 */
using System.Collections;
namespace KTDictSeg
{
    public interface IRule
    {
        int ProcRule(ArrayList preWords, int index, ArrayList retWords); 
    }
}
