/*
 * Builds a rectangular grid of pathfinding nodes centred on this object, with one child GameObject
 * per cell. Each cell is classified by a 2D box cast against _layerMask: solid hits make it
 * unwalkable, and any hit marks it occupied. GetNodeFromVector maps world points back to cells
 * using the same offsets, and the random pickers shuffle matching nodes. Grid is null until
 * InitGrid runs, so every lookup depends on that call first.
 */
using System.Linq;
using UnityEngine;

namespace ContactZoo.Pathfinding
{
    public class GridBase : Singleton<GridBase>
    {
        [SerializeField] private int _maxX = 50;
        [SerializeField] private int _maxY = 20;
        [SerializeField] private float _nodeSizeX = 0.5f;
        [SerializeField] private float _nodeSizeY = 0.5f;
        [SerializeField] private LayerMask _layerMask;
        [SerializeField] private GameObject _gridPrefab;
        [SerializeField] private bool _isVisualized;
        [SerializeField] private Vector2 _offset;

        public Node[,] Grid { get; private set; }

        private void Start()
        {
        }

        public void InitGrid()
        {
            Grid = new Node[_maxX, _maxY];

            for (int x = 0; x < _maxX; x++)
            {
                for (int y = 0; y < _maxY; y++)
                {
                    float xPos = x * _nodeSizeX;
                    float yPos = y * _nodeSizeY;

                    // The shift is half the grid extent minus half a cell, so cell centres span
                    // symmetrically. With 50 cells of 0.5, x=0 lands at -12.25 and x=49 at +12.25
                    // from the transform.
                    float xOffset = ((_maxX * _nodeSizeX) / 2f) - (_nodeSizeX / 2f) + _offset.x;
                    float yOffset = ((_maxY * _nodeSizeY) / 2f) - (_nodeSizeY / 2f) + _offset.y;

                    // With visualisation off, an empty GameObject still gives the cell a world
                    // position for the cast and for later use.
                    GameObject newGridObj = _isVisualized ? Instantiate(_gridPrefab) : new GameObject();
                    newGridObj.name = "Node_" + x + "_" + y;
                    // The object has no parent yet, so localPosition here is a world position, and
                    // SetParent then keeps it. Every cell sits at z = -1.
                    newGridObj.transform.localPosition = new Vector3(xPos - xOffset + transform.position.x,
                        yPos - yOffset + transform.position.y, -1f);
                    newGridObj.transform.SetParent(transform);

                    // The box is half a cell wide and half a cell high, centred on the cell.
                    RaycastHit2D[] raycastAll =
                        Physics2D.BoxCastAll(
                            new Vector3(newGridObj.transform.position.x, newGridObj.transform.position.y),
                            new Vector2(_nodeSizeX / 2f, _nodeSizeY / 2f), 0, Vector3.forward, 10, _layerMask);
                    bool isWalkable = true;
                    bool isObjectBused = false;
                    // Trigger colliders only mark the cell occupied. Non-trigger colliders also
                    // make it unwalkable.
                    foreach (RaycastHit2D raycastHit2D in raycastAll)
                    {
                        if (!raycastHit2D.collider.isTrigger)
                        {
                            isWalkable = false;
                        }
                        isObjectBused = true;
                    }

                    // Lower rows get higher sorting orders. With _maxY 20, row 0 gets 21 and row
                    // 19 gets 2, so cells nearer the bottom draw in front.
                    int orderInLayer = _maxY - y + 1;
                    Grid[x, y] = new Node(x, y, orderInLayer, newGridObj, isWalkable, isObjectBused);
                    if (!isWalkable)
                    {
                        Grid[x, y].WorldObject.SetActive(false);
                    }
                }
            }
        }

        public Node GetNode(int x, int y)
        {
            // Coordinates outside the grid return null instead of throwing.
            if (x < _maxX && y < _maxY && x >= 0 && y >= 0)
            {
                return Grid[x, y];
            }

            return null;
        }

        /// <summary>
        /// Returns null when no node matches. In the bonus branches onlyWalkables makes no
        /// difference, since IsBonusCanStay already requires walkability. The bonus filter keeps X
        /// from 3 to width−3 and Y from 3 up; with width 50 that is X from 3 to 47, and Y has no
        /// upper limit.
        /// </summary>
        public Node GetRandomNode(bool onlyWalkables = true, bool isForBonus = true)
        {
            if (onlyWalkables)
            {
                if (isForBonus)
                {
                    return Grid.Cast<Node>().Where(x => x.IsBonusCanStay && x.X > 2 && x.X < Grid.GetLength(0) - 2 && x.Y > 2)
                        .OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
                }

                return Grid.Cast<Node>().Where(x => x.IsWalkable).OrderBy(x => UnityEngine.Random.value)
                    .FirstOrDefault();
            }

            if (isForBonus)
            {
                return Grid.Cast<Node>().Where(x => x.IsBonusCanStay && x.X > 2 && x.X < Grid.GetLength(0) - 2 && x.Y > 2)
                    .OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
            }

            return Grid.Cast<Node>().OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        }

        public Node GetNodeFromVector(Vector2 vector)
        {
            float xOffset = ((_maxX * _nodeSizeX) / 2f) - (_nodeSizeX / 2f) + _offset.x;
            float yOffset = ((_maxY * _nodeSizeY) / 2f) - (_nodeSizeY / 2f) + _offset.y;
            // Inverts InitGrid's placement. With 50 cells of 0.5 and no offset, a point 12.25 left
            // of the transform gives (−12.25 + 12.25) / 0.5 = 0, which is cell 0. Rounding snaps
            // the point to the nearest cell centre.
            int x = Mathf.RoundToInt((vector.x + xOffset - transform.position.x) / _nodeSizeX);
            int y = Mathf.RoundToInt((vector.y + yOffset - transform.position.y) / _nodeSizeY);
            Node node = GetNode(x, y);

            // A blocked cell is swapped for a random walkable neighbour. If it has none, the
            // blocked node itself is returned; out-of-range points return null.
            if (node != null && !node.IsWalkable)
            {
                Node nodeToReplace = GetNeighbours(node).Where(n => n.IsWalkable)
                    .OrderBy(n => UnityEngine.Random.value).FirstOrDefault();

                if (nodeToReplace != null)
                {
                    return nodeToReplace;
                }
            }

            return node;
        }

        /// <summary>
        /// Collects up to eight walkable neighbours of the node.
        /// </summary>
        private System.Collections.Generic.List<Node> GetNeighbours(Node node)
        {
            System.Collections.Generic.List<Node> neighbours = new System.Collections.Generic.List<Node>();

            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    if (x == 0 && y == 0)
                    {
                        continue;
                    }

                    int checkX = node.X + x;
                    int checkY = node.Y + y;

                    Node neighbour = GetNeighbourNode(node, checkX, checkY);

                    if (neighbour != null)
                    {
                        neighbours.Add(neighbour);
                    }
                }
            }

            return neighbours;
        }

        private Node GetNeighbourNode(Node currentNode, int x, int y)
        {
            Node checkedNode = GetNode(x, y);
            int dirX = x - currentNode.X;
            int dirY = y - currentNode.Y;

            if (checkedNode == null || !checkedNode.IsWalkable)
            {
                return null;
            }

            // A diagonal step is allowed only when both orthogonal cells at that corner are
            // walkable. Going from (5,5) to (6,6) needs (6,5) and (5,6), so a path never cuts a
            // blocked corner.
            if (dirX != 0 && dirY != 0)
            {
                Node sideNeighbour = GetNode(currentNode.X + dirX, currentNode.Y);
                if (sideNeighbour == null || !sideNeighbour.IsWalkable)
                {
                    return null;
                }

                sideNeighbour = GetNode(currentNode.X, currentNode.Y + dirY);
                if (sideNeighbour == null || !sideNeighbour.IsWalkable)
                {
                    return null;
                }
            }

            return checkedNode;
        }
    }
}
