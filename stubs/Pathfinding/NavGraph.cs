// Stand-in for Pathfinding.NavGraph: base of the graph kinds.
namespace Pathfinding
{
    public abstract class NavGraph
    {
    }
}
