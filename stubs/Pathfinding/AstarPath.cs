// Stand-in for AstarPath (A* Pathfinding Project, global namespace): holds the graphs and counts scans; no path search.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public AstarData data = new AstarData();

    public int scanCount;
    public Vector3 lastScanCenter;

    public void Scan(NavGraph graphToScan)
    {
        scanCount++;
        var grid = graphToScan as GridGraph;
        if (grid != null) lastScanCenter = grid.center;
    }
}
