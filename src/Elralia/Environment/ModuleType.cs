/*
 * Four module kinds, numbered zero through three in the order they are declared.
 */
namespace Elralia.Environment
{
    public enum ModuleType
    {
        Tunnel,
        Wide,
        Open,
        Branching
    }
}
