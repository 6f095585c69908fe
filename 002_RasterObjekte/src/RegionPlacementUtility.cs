/*
 * Picks districts on a neighbour graph by breadth-first hop distance: SelectMostDistant scores
 * each candidate with GetDistanceToNearest and returns one of the highest scorers at random, so
 * placements spread away from districts that are already occupied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RegionPlacementUtility
{
    /// <summary>
    /// Returns null when there are no candidates. Starting from int.MinValue makes the first
    /// candidate always set the best score. On a chain A-B-C-D where only A is occupied, candidates
    /// B, C and D score 1, 2 and 3, so D is chosen.
    /// </summary>
    public static District SelectMostDistant(
        IReadOnlyList<District> candidates,
        Func<District, bool> isOccupied)
    {
        if (candidates == null || candidates.Count == 0)
        {
            return null;
        }

        int bestDistance = int.MinValue;
        var bestCandidates = new List<District>();
        for (int index = 0; index < candidates.Count; index++)
        {
            District candidate = candidates[index];
            int distance = GetDistanceToNearest(candidate, isOccupied);
            if (distance > bestDistance)
            {
                bestDistance = distance;
                bestCandidates.Clear();
            }
            if (distance == bestDistance)
            {
                bestCandidates.Add(candidate);
            }
        }

        return bestCandidates[UnityEngine.Random.Range(0, bestCandidates.Count)];
    }

    /// <summary>
    /// Counts the start as distance 0, follows nearbyDistricts links as given, and marks districts
    /// visited when enqueued so cycles end; returns int.MaxValue when nothing reachable matches or
    /// an argument is null.
    /// </summary>
    public static int GetDistanceToNearest(District start, Func<District, bool> predicate)
    {
        if (start == null || predicate == null)
        {
            return int.MaxValue;
        }

        var queue = new Queue<(District district, int distance)>();
        var visited = new HashSet<District>();
        queue.Enqueue((start, 0));
        visited.Add(start);

        while (queue.Count > 0)
        {
            (District current, int distance) = queue.Dequeue();
            if (predicate(current))
            {
                return distance;
            }

            if (current.nearbyDistricts == null)
            {
                continue;
            }

            for (int index = 0; index < current.nearbyDistricts.Count; index++)
            {
                District neighbour = current.nearbyDistricts[index];
                if (neighbour != null && visited.Add(neighbour))
                {
                    queue.Enqueue((neighbour, distance + 1));
                }
            }
        }

        return int.MaxValue;
    }
}
