// Stand-in for Pathfinding.AstarData: the graphs of an AstarPath.
using System;
using System.Collections.Generic;

namespace Pathfinding
{
    /// <summary>
    /// Graphs are kept in a growable list here, where the real AstarData keeps an array of
    /// NavGraph.
    /// </summary>
    public class AstarData
    {
        public List<NavGraph> graphs = new List<NavGraph>();

        public GridGraph gridGraph
        {
            get
            {
                foreach (var g in graphs) if (g is GridGraph) return (GridGraph)g;
                return null;
            }
        }

        public NavGraph AddGraph(Type type)
        {
            var graph = (NavGraph)Activator.CreateInstance(type);
            graphs.Add(graph);
            return graph;
        }
    }
}
