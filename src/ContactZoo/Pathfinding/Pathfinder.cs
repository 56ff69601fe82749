/*
 * Finds a path between two grid nodes with A* search over the GridBase singleton, moving in eight
 * directions and refusing diagonal steps that would cut past a blocked cell. Each Pathfinder
 * serves one search. The constructor takes the endpoints and a callback, FindPath runs the search
 * and raises IsJobDone, and NotifyComplete later hands FoundPath to the callback. G, H and F costs
 * and parent links are kept in dictionaries keyed by node; a node with no entry reads as cost 0
 * and parent null. The done flag is volatile and grid reads are locked, so the search can run on
 * one thread while another polls IsJobDone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ContactZoo;
using ContactZoo.Pathfinding;

namespace ContactZoo.Pathfinding
{
    public class Pathfinder
    {
        #region FIELDS

        private GridBase _gridBase;

        private Node _startNode;
        private Node _endNode;

        /// <summary>
        /// Set only at the end of FindPath. It is volatile so that a reader on another thread sees
        /// the write rather than a cached false.
        /// </summary>
        private volatile bool _isJobDone;

        private Dictionary<Node, float> GCosts;
        private Dictionary<Node, float> HCosts;
        private Dictionary<Node, float> FCosts;

        private Dictionary<Node, Node> Parents;

        private PathfindController.PathfindingComplete _completeCallback;

        #endregion

        #region CONSTRUCTORS

        public Pathfinder(Node start, Node end, PathfindController.PathfindingComplete callback)
        {
            _startNode = start;
            _endNode = end;
            _completeCallback = callback;
            _isJobDone = false;

            _gridBase = Singleton<GridBase>.Instance;

            FoundPath = new List<Node>();

            GCosts = new Dictionary<Node, float>();
            HCosts = new Dictionary<Node, float>();
            FCosts = new Dictionary<Node, float>();
            Parents = new Dictionary<Node, Node>();
        }

        #endregion

        #region METHODS
        public bool IsJobDone
        {
            get
            {
                return _isJobDone;
            }
        }

        public List<Node> FoundPath { get; private set; }

        /// <summary>
        /// Must finish before NotifyComplete is called. FoundPath ends up empty when the end cannot
        /// be reached or is the start itself.
        /// </summary>
        public void FindPath()
        {
            FoundPath = FindActualPath(_startNode, _endNode);
            _isJobDone = true;
        }

        /// <summary>
        /// The callback receives the FoundPath list itself, and Clear runs right after the callback
        /// returns. A callback that needs the nodes later must copy them first.
        /// </summary>
        public void NotifyComplete()
        {
            if (_completeCallback != null)
            {
                _completeCallback(FoundPath);
            }

            FoundPath.Clear();
        }

        /// <summary>
        /// A node that has never been costed reads as 0. For the start node this is its correct G,
        /// and every other node gets its costs before it enters the open list.
        /// </summary>
        private float GetFCost(Node node)
        {
            if (FCosts.ContainsKey(node))
            {
                return FCosts[node];
            }

            return 0;
        }

        private void AddFCost(Node node, float value)
        {
            if (FCosts.ContainsKey(node))
            {
                FCosts[node] = value;
            }
            else
            {
                FCosts.Add(node, value);
            }
        }

        private float GetHCost(Node node)
        {
            if (HCosts.ContainsKey(node))
            {
                return HCosts[node];
            }

            return 0;
        }

        private void AddHCost(Node node, float value)
        {
            if (HCosts.ContainsKey(node))
            {
                HCosts[node] = value;
            }
            else
            {
                HCosts.Add(node, value);
            }
        }

        private float GetGCost(Node node)
        {
            if (GCosts.ContainsKey(node))
            {
                return GCosts[node];
            }

            return 0;
        }

        private void AddGCost(Node node, float value)
        {
            if (GCosts.ContainsKey(node))
            {
                GCosts[node] = value;
            }
            else
            {
                GCosts.Add(node, value);
            }
        }

        private Node GetParentNode(Node node)
        {
            return Parents.ContainsKey(node) ? Parents[node] : null;
        }

        private void SetParentNode(Node node, Node parent)
        {
            if (Parents.ContainsKey(node))
            {
                Parents[node] = parent;
            }
            else
            {
                Parents.Add(node, parent);
            }
        }

        /// <summary>
        /// A* with a linear scan for the best open node. It returns the retraced path when the end
        /// node is popped, or an empty list when the open list runs out first.
        /// </summary>
        private List<Node> FindActualPath(Node start, Node end)
        {
            List<Node> open = new List<Node>();
            HashSet<Node> closed = new HashSet<Node>();
            open.Add(start);
            List<Node> foundPath = new List<Node>();

            while (open.Count > 0)
            {
                var node = open[0];
                // Picks the open node with the lowest F. Ties go to the lower H, meaning the node
                // estimated to be closer to the end.
                for (var i = 0; i < open.Count; i++)
                {
                    if (GetFCost(open[i]) < GetFCost(node) ||
                        GetFCost(open[i]) == GetFCost(node) && GetHCost(open[i]) < GetHCost(node))
                    {
                        if (!node.Equals(open[i]))
                        {
                            node = open[i];
                        }
                    }
                }

                // A popped node is closed, and later neighbour passes skip it, so its cost is
                // never lowered again.
                open.Remove(node);
                closed.Add(node);

                if (node.Equals(end))
                {
                    foundPath = RetracePath(start, end);
                    break;
                }

                foreach (var neighbourNode in GetNeighbours(node))
                {
                    if (closed.Contains(neighbourNode))
                        continue;

                    // Cost of reaching the neighbour through this node: 10 for a straight step, 14
                    // for a diagonal one.
                    var g = GetGCost(node) + GetDistance(node, neighbourNode);

                    // For a node not yet in the open list, the stored G still reads 0, so the
                    // first test fails and the second admits the node. A node already open is
                    // updated only when this route is cheaper.
                    if (g < GetGCost(neighbourNode) || !open.Contains(neighbourNode))
                    {
                        var h = GetDistance(neighbourNode, end);
                        AddGCost(neighbourNode, g);
                        AddHCost(neighbourNode, h);
                        AddFCost(neighbourNode, g + h);
                        SetParentNode(neighbourNode, node);

                        if (!open.Contains(neighbourNode))
                        {
                            open.Add(neighbourNode);
                        }
                    }
                }
            }

            return foundPath;
        }

        /// <summary>
        /// Walks parent links back from the end and stops on reaching the start, so the result
        /// excludes the start node and ends with the end node. Reversing the list puts it in travel
        /// order.
        /// </summary>
        private List<Node> RetracePath(Node startNode, Node endNode)
        {
            var path = new List<Node>();
            var currentNode = endNode;

            while (currentNode != startNode)
            {
                path.Add(currentNode);
                currentNode = GetParentNode(currentNode);
            }

            path.Reverse();

            return path;
        }

        /// <summary>
        /// Tries the eight cells around the node. GetNeighbourNode drops any cell with no node, any
        /// unwalkable cell, and any diagonal with a blocked side.
        /// </summary>
        private List<Node> GetNeighbours(Node node)
        {
            List<Node> neighbours = new List<Node>();

            for (var offsetX = -1; offsetX <= 1; offsetX++)
            {
                for (var offsetY = -1; offsetY <= 1; offsetY++)
                {
                    if (offsetX == 0 && offsetY == 0)
                        continue;

                    var x = node.X + offsetX;
                    var y = node.Y + offsetY;

                    var neighbourNode = GetNeighbourNode(node, x, y);
                    if (neighbourNode != null)
                    {
                        neighbours.Add(neighbourNode);
                    }
                }
            }

            return neighbours;
        }

        private Node GetNeighbourNode(Node currentNode, int x, int y)
        {
            var node = GetNode(x, y);

            var deltaX = x - currentNode.X;
            var deltaY = y - currentNode.Y;

            if (node == null || !node.IsWalkable)
                return null;

            // A diagonal step needs both orthogonal cells it passes to be walkable. For example,
            // moving from (2,2) to (3,3) needs (3,2) and (2,3) open, or the move is refused.
            if (deltaX != 0 && deltaY != 0)
            {
                var neighbour = GetNode(currentNode.X + deltaX, currentNode.Y);
                if (neighbour == null || !neighbour.IsWalkable)
                    return null;

                neighbour = GetNode(currentNode.X, currentNode.Y + deltaY);
                if (neighbour == null || !neighbour.IsWalkable)
                    return null;
            }
            return node;
        }

        /// <summary>
        /// Reads the grid under a lock on the GridBase instance. Callers treat a null result as no
        /// usable node.
        /// </summary>
        private Node GetNode(int x, int y)
        {
            Node node = null;
            lock (_gridBase)
            {
                node = _gridBase.GetNode(x, y);
            }
            return node;
        }

        /// <summary>
        /// Octile distance, with 14 per diagonal step and 10 per straight step. From (0,0) to
        /// (3,1), dx=3 and dy=1, giving 14*1 + 10*(3-1) = 34. The same value serves as step cost
        /// and as the heuristic H.
        /// </summary>
        private int GetDistance(Node posA, Node posB)
        {
            var distanceX = Mathf.Abs(posA.X - posB.X);
            var distanceY = Mathf.Abs(posA.Y - posB.Y);

            if (distanceX > distanceY)
            {
                return 14 * distanceY + 10 * (distanceX - distanceY);
            }
            else
            {
                return 14 * distanceX + 10 * (distanceY - distanceX);
            }
        }

        #endregion
    }
}
