/*
 * Finds routes over an undirected graph given as node and link lists, with nodes addressed by
 * their list index. The private FindPath runs an A* search guided by each node's HeuristicDistance
 * to the goal and rebuilds the route from parent indices. The constructors call it and store the
 * result, which bestPath returns. The three-index constructor chains three searches into a round
 * trip i1→i2→i3→i1, pruning the links used by the previous leg before each later search. bestPath
 * stays null when any required search finds no route.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeltaZo
{
    public class AStar
    {
        /// <summary>
        /// Node indices from start to end; null until a search succeeds.
        /// </summary>
        private List<int> path;

        public AStar(List<INode> vNode, List<ILink> vLink, int iStart, int iEnd)
        {
            this.path = FindPath(vNode, vLink, iStart, iEnd);
        }

        public AStar(List<INode> vNode, List<ILink> vLink, int i1, int i2, int i3)
        {
            var links = new List<ILink>(vLink);
            var path1 = FindPath(vNode, links, i1, i2);
            // A first leg shorter than two nodes happens only when i1 == i2, and it leaves path
            // null.
            if (path1 != null && path1.Count >= 2)
            {
                // links is a copy of the caller's vLink list, so links removed here stay in it
                // after construction.
                for (var i = links.Count - 1; i >= 0; --i)
                {
                    var n = links[i];
                    // A link is dropped only when both its ends lie on path1, so path2 can still
                    // cross nodes of path1 but cannot use a link joining two of them.
                    if (path1.Contains(n.iNode1))
                    {
                        if (path1.Contains(n.iNode2))
                        {
                            links.RemoveAt(i);
                        }
                    }
                }

                var path2 = FindPath(vNode, links, i2, i3);
                if (path2 != null)
                {
                    if (path2.Count > 0)
                    {
                        var path23 = new List<int>();
                        for (var i = 0; i < path2.Count; ++i)
                        {
                            path23.Add(path2[i]);
                        }

                        path23.RemoveAt(0);
                        // links is rebuilt from the full vLink list, so the last leg is pruned
                        // only against path2, not against path1.
                        links = new List<ILink>(vLink);
                        for (var i = links.Count - 1; i >= 0; --i)
                        {
                            var n = links[i];
                            if (path2.Contains(n.iNode1))
                            {
                                if (path2.Contains(n.iNode2))
                                {
                                    links.RemoveAt(i);
                                }
                            }
                        }

                        // By now links with both ends on path2 are removed, so path3 avoids the
                        // previous leg.
                        var path3 = FindPath(vNode, links, i3, i1);
                        if (path3 != null && path3.Count > 0)
                        {
                            // Each later leg skips its first node, which ends the previous leg,
                            // and path3 also drops its last node i1 so the start is not repeated.
                            // Example: path1 [0,4,2], path2 [2,5,3] and path3 [3,6,0] give
                            // [0,4,2,5,3,6].
                            this.path = new List<int>();
                            for (var i = 0; i < path1.Count; ++i)
                            {
                                this.path.Add(path1[i]);
                            }

                            for (var i = 1; i < path2.Count; ++i)
                            {
                                this.path.Add(path2[i]);
                            }

                            for (var i = 1; i < path3.Count - 1; ++i)
                            {
                                this.path.Add(path3[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Search state for one node, indexed like the node list. parent is the predecessor on the
        /// best route found so far, or -1. kd is the cost from start along that route, and ke is kd
        /// plus the heuristic, which orders the open list.
        /// </summary>
        private class NodeInfo
        {
            public int parent;
            public int index;
            public double kd;
            public double ke;
            public double heuristic;
        }

        private List<int>
            FindPath(List<INode> nodes, List<ILink> links, int start, int end)
        {
            double u;
            return FindPath(nodes, links, start, end, out u);
        }

        /// <summary>
        /// open holds node indices waiting for expansion and v holds those already expanded. Each
        /// round takes the open node with the lowest ke and relaxes every link that touches it. The
        /// route is then read back through parent indices, and distance receives its cost.
        /// </summary>
        private List<int> FindPath(List<INode> nodes, List<ILink> links, int start,
            int end, out double distance)
        {
            var o = new List<NodeInfo>();
            var open = new List<int>();
            var v = new List<int>();
            for (var i = 0; i < nodes.Count; ++i)
            {
                var l = new NodeInfo();
                l.parent = -1;
                l.index = i;
                l.ke = l.kd = 0;
                // nodes[end] must be a valid index; the heuristic to the goal is computed once for
                // every node before the search.
                l.heuristic = nodes[i].HeuristicDistance(nodes[end]);
                o.Add(l);
            }

            // start keeps kd = ke = 0, so it is expanded first; if start equals end the result is
            // [start] with distance 0.
            open.Add(start);
            // When end is chosen for expansion it is moved to the tail of open and the loop stops,
            // so a reached end sits at the tail of open.
            while (open.Count > 0)
            {
                var s = -1;
                double h = 0;
                // A linear scan finds the lowest ke; the strict < keeps the earliest entry when
                // two are equal.
                for (var i = 0; i < open.Count; ++i)
                {
                    var y = o[open[i]].ke;
                    if (s < 0 || y < h)
                    {
                        h = y;
                        s = i;
                    }
                }

                var nodeIndexCurrent = open[s];
                open.RemoveAt(s);
                if (nodeIndexCurrent == end)
                {
                    open.Add(end);
                    break;
                }

                var currentNode = o[nodeIndexCurrent];
                for (var i = 0; i < links.Count; ++i)
                {
                    var n = links[i];
                    // Links are undirected: e is the opposite end when the current node is either
                    // end, or -1 when the link does not touch it.
                    var e = n.iNode1 == nodeIndexCurrent ? n.iNode2 : n.iNode2 == nodeIndexCurrent ? n.iNode1 : -1;
                    // Skipping the parent avoids re-testing the link the current node was reached
                    // by.
                    if (e >= 0 && e != currentNode.parent)
                    {
                        var p = o[e];
                        var previousDistance = currentNode.kd + n.distance;
                        var totalDistance = previousDistance + p.heuristic;
                        // A neighbour that is already open or expanded changes only when the new
                        // estimate is strictly lower. An expanded node that improves is taken out
                        // of v and reopened.
                        var u = open.IndexOf(e);
                        if (u >= 0)
                        {
                            if (p.ke <= totalDistance)
                            {
                                continue;
                            }
                        }

                        var j = v.IndexOf(e);
                        if (j >= 0)
                        {
                            if (p.ke <= totalDistance)
                            {
                                continue;
                            }
                        }

                        if (u >= 0)
                        {
                            open.RemoveAt(u);
                        }

                        if (j >= 0)
                        {
                            v.RemoveAt(j);
                        }

                        p.parent = nodeIndexCurrent;
                        p.kd = previousDistance;
                        p.ke = totalDistance;
                        open.Add(e);
                    }
                }

                v.Add(nodeIndexCurrent);
            }

            distance = 0;
            if (open.Count > 0)
            {
                // Example: with links 0–1 (cost 1) and 1–2 (cost 2), start 0 and end 2, the
                // parents give 2→1→0, so cd becomes [0,1,2] and distance is 3.
                distance = o[open[open.Count - 1]].kd;
                var node = open[open.Count - 1];
                var cd = new List<int>();
                while (node >= 0)
                {
                    // The walk stops if the parent chain loops back to a node already collected.
                    if (cd.Contains(node))
                    {
                        break;
                    }

                    cd.Insert(0, node);
                    node = o[node].parent;
                }

                return cd;
            }

            // null means open ran empty before end was expanded.
            return null;
        }

        public interface INode
        {
            /// <summary>
            /// Estimate of the remaining cost to target, added to kd to form ke.
            /// </summary>
            double HeuristicDistance(INode target);
        }

        public interface ILink
        {
            /// <summary>
            /// iNode1 and iNode2 are indices into the node list; distance is the cost added to kd
            /// when the link is crossed.
            /// </summary>
            int iNode1 { get; }
            int iNode2 { get; }
            double distance { get; }
        }

        public List<int> bestPath
        {
            get { return this.path; }
        }
    }
}
