// Stand-in for Pathfinding.GridGraph: a grid of width x depth nodes of nodeSize world units around center; only its placement is kept.
using UnityEngine;

namespace Pathfinding
{
    public class GridGraph : NavGraph
    {
        public int width;
        public int depth;
        public float nodeSize = 1;
        public float aspectRatio = 1;
        public float isometricAngle;
        public Vector3 center;
        public Vector3 rotation;

        public int Width { get { return width; } set { width = value; } }
        public int Depth { get { return depth; } set { depth = value; } }

        public void SetDimensions(int width, int depth, float nodeSize)
        {
            this.width = width;
            this.depth = depth;
            this.nodeSize = nodeSize;
        }

        public void RelocateNodes(Vector3 center, Quaternion rotation, float nodeSize, float aspectRatio = 1, float isometricAngle = 0)
        {
            this.center = center;
            this.rotation = rotation.eulerAngles;
            this.nodeSize = nodeSize;
            this.aspectRatio = aspectRatio;
            this.isometricAngle = isometricAngle;
        }
    }
}
