/*
 * Keeps an A* grid graph centred near the player and rescans it. It recentres whenever the player
 * leaves a tolerance box around the graph centre, and rescans when a piece is activated.
 */
using Pathfinding;
using UnityEngine;

[RequireComponent(typeof(AstarPath))]
public class PathController : MonoBehaviour
{
    public Transform player;
    public float relocateTolerance = .75f;

    private AstarPath astarPath;
    private GridGraph graph;

    private Bounds toleranceBounds;
    
    // Start is called before the first frame update
    void Start()
    {
        astarPath = GetComponent<AstarPath>();
        graph = astarPath.data.gridGraph;
        
        RecalculateToleranceBounds();
    }

    // Update is called once per frame
    void Update()
    {
        if (!toleranceBounds.Contains(player.position))
        {
            MoveGraph(player.position);
            RecalculateToleranceBounds();
        }
    }

    public void PieceActivated(Piece piece) {
        // PieceActivated may run before this Start; until then there is no graph to scan.
        if (astarPath == null) {
            return;
        }
        
        astarPath.Scan(graph);
    }
    
    private void MoveGraph(Vector3 center)
    {
        // The height is fixed so the graph stays at ground level whatever the player's y.
        center.y = -.5f;
        graph.RelocateNodes(center, Quaternion.identity, graph.nodeSize, 1f, 0f);
        astarPath.Scan(graph);
    }

    private void RecalculateToleranceBounds()
    {
        // Width and Depth are node counts used directly as sizes: Width 100 with tolerance 0.75
        // gives a box 37.5 wide.
        var boundsSize = new Vector3(graph.Width * relocateTolerance / 2, 10, graph.Depth * relocateTolerance / 2);
        toleranceBounds = new Bounds(graph.center, boundsSize);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(toleranceBounds.center, toleranceBounds.size);
    }
}
