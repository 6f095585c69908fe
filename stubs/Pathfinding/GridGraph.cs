// Stand-in for Pathfinding.GridGraph: a grid of width x depth nodes of nodeSize world units around center; only its placement is kept.
using UnityEngine;

namespace Pathfinding
{
    public class GridGraph : NavGraph
    {
        public int width;
        public int depth;
        public float nodeSize = 1;
        public Vector3 center;
        public Quaternion rotation = Quaternion.identity;

        public int Width { get { return width; } }
        public int Depth { get { return depth; } }

        public void SetDimensions(int width, int depth, float nodeSize)
        {
            this.width = width;
            this.depth = depth;
            this.nodeSize = nodeSize;
        }

        public void RelocateNodes(Vector3 center, Quaternion rotation, float nodeSize, float aspectRatio = 1, float isometricAngle = 0)
        {
            this.center = center;
            this.rotation = rotation;
            this.nodeSize = nodeSize;
        }
    }
}
