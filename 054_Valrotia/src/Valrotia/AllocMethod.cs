/*
 * Internal enum choosing between HGlobal and CoTaskMem; HGlobal, value zero, is default.
 */
namespace Valrotia
{
    enum AllocMethod
    {
        HGlobal,
        CoTaskMem
    }
}
