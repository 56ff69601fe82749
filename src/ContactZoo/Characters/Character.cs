/*
 * Base behaviour for characters that move on the pathfinding grid, covering walking, sorting order
 * and walk direction. WalkToPoint and InitialWalk resolve grid nodes and ask PathfindController
 * for a path. Its completion callback replaces _pathToWalk and restarts the single WalkPath
 * coroutine held in _walkPathCoroutine, which steps through node centers each frame.
 * DirectWalkToPoint instead moves in a straight line, TeleportToPoint snaps at once, and StopWalk
 * halts the running walk coroutine. Walks keep _velocity as a per-axis sign, and clicks add
 * temporary bonus speed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ContactZoo.Level;
using System.Linq;
using ContactZoo.Pathfinding;

namespace ContactZoo.Characters
{
    /// <summary>
    /// Basic class for all characters.
    /// Movement and animations handling.
    /// </summary>
    public abstract class Character : MonoBehaviour, ICharacter
    {
        protected Animator _animator;
        protected SpriteRenderer _spriteRenderer;
        [SerializeField] protected CharacterVisualization _vizualization;
        public abstract ICharacterStats Stats { get; }

        [SerializeField] protected float _baseSpeed = 3f;
        [SerializeField] protected float _animationSpeedCoefficient = 0.5f;
        /// <summary>
        /// Walk level scales the base speed linearly before the click bonus is added. Base 3,
        /// coefficient 0.1 and level 2 give 3 * 1.2 = 3.6, and a bonus of 1 makes it 4.6 units per
        /// second.
        /// </summary>
        public float Speed => _baseSpeed * (1 + Stats.WalkCoefficient * Stats.WalkLevel) + _bonusSpeed;
        
        public ILevelPoint CurrentPoint { get; protected set; }

        protected List<Node> _pathToWalk = new List<Node>();
        protected Node _currentNode;
        protected Node _nextNode;
        protected float _bonusSpeed;
        protected Transform _transform;
        protected IEnumerator _walkPathCoroutine;
        protected Vector2 _velocity;

        public bool IsService { get; protected set; }
        public Transform Transform => transform;

        #region Initialization
        protected virtual void Awake()
        {
            // _vizualization must be assigned in the inspector, since the animator and renderer
            // come from it rather than from this GameObject.
            _animator = _vizualization.Animator;
            _spriteRenderer = _vizualization.SpriteRenderer;
            _transform = transform;
        }
        #endregion

        #region Walk

        public virtual void OnNodeChange(bool isForced)
        {
            // The node is looked up from the position only when none is known yet or the caller
            // forces it; otherwise the node set by the walk is kept.
            if (_currentNode == null || isForced)
            {
                _currentNode = GridBase.Instance.GetNodeFromVector(_transform.position);
            }
            // Sorting one above the node's OrderInLayer puts the sprite in front of anything drawn
            // at that node's order.
            _spriteRenderer.sortingOrder = _currentNode.OrderInLayer + 1;
        }

        protected virtual void InitialWalk(Vector2 enterPoint, Vector2 endPoint, Action onArriveCallback = null)
        {
            Node startNode = GridBase.Instance.GetNodeFromVector(enterPoint);
            Node endNode = GridBase.Instance.GetNodeFromVector(endPoint);

            PathfindController.PathfindingComplete resultDelegate = (List<Node> newPath) =>
            {
                // Copies the found path into the existing list and restarts walking, so a new
                // result replaces any walk in progress.
                lock (this)
                {
                    _pathToWalk.Clear();
                    foreach (var p in newPath)
                        _pathToWalk.Add(p);
                    Debug.Log(newPath.Count + " / " + _pathToWalk.Count + " DONE");
                    if (_walkPathCoroutine != null)
                        StopCoroutine(_walkPathCoroutine);

                    _walkPathCoroutine = WalkPath(onArriveCallback);
                    StartCoroutine(_walkPathCoroutine);
                }
            };

            PathfindController.Instance.RequestPathfind(startNode, endNode, resultDelegate);
        }

        protected virtual void DirectWalkToPoint(Vector2 point, Action onArriveCallback = null)
        {
            Node node = GridBase.Instance.GetNodeFromVector(point);

            if (_walkPathCoroutine != null)
                StopCoroutine(_walkPathCoroutine);

            _walkPathCoroutine = DirectWalk(point, onArriveCallback);
            StartCoroutine(_walkPathCoroutine);
        }

        /// <summary>
        /// Teleport to center of node.
        /// </summary>
        public virtual void TeleportToPoint(Vector2 point, Action onArriveCallback = null)
        {
            Node node;
            // Grid lookups run under a lock on the grid instance, the same object WalkToPoint
            // locks.
            lock (GridBase.Instance)
            {
                node = GridBase.Instance.GetNodeFromVector(point);
            }
            // The position and callback are both applied in this call, with no coroutine involved
            // and _velocity left as it was.
            transform.position = node.WorldObject.transform.position;
            if(onArriveCallback != null)
                onArriveCallback();
        }

        /// <summary>
        /// Walk on center of node.
        /// </summary>
        public virtual void WalkToPoint(Vector2 point, Action onArriveCallback = null)
        {
            Node startPoint;
            Node endPoint;
            lock (GridBase.Instance)
            {
                startPoint = GridBase.Instance.GetNodeFromVector(transform.position);
                endPoint = GridBase.Instance.GetNodeFromVector(point);

                // An unwalkable target is only logged, and the path request is still made.
                if (!endPoint.IsWalkable)
                    Debug.LogError("return node is not walkable!");
            }
            Debug.Log("Start searching path for " + gameObject.name);
            PathfindController.PathfindingComplete resultDelegate = (List<Node> newPath) =>
            {
                lock (this)
                {
                    // ToList makes a copy, so later RemoveAt calls on _pathToWalk leave the
                    // callback's list unchanged.
                    _pathToWalk = newPath.ToList();
                    _currentNode = startPoint;
                    Debug.Log(gameObject.name + " generated path, length= " + _pathToWalk.Count);

                    if (_walkPathCoroutine != null)
                        StopCoroutine(_walkPathCoroutine);

                    _walkPathCoroutine = WalkPath(onArriveCallback);
                    StartCoroutine(_walkPathCoroutine);
                }
            };

            PathfindController.Instance.RequestPathfind(startPoint, endPoint, resultDelegate);
        }

        private IEnumerator WalkPath(Action onArriveCallback)
        {
            bool firstNode = true;
            Vector3 initPosition = transform.position;
            // An empty path skips the loop, so velocity is cleared and the callback runs at once,
            // before any frame is yielded.
            while (_pathToWalk.Count > 0)
            {
                //If we dont have next node, start to walk to first node in path.
                if (_nextNode == null)
                {
                    _nextNode = _pathToWalk[0];
                }

                // While moving, the node under the character becomes current whenever it differs
                // from the target node.
                Node lastNode = GridBase.Instance.GetNodeFromVector(transform.position);

                if (lastNode != _nextNode)
                {
                    _currentNode = lastNode;
                }

                //If we already reach next node, take new next node from path.
                if (Vector2.Distance(transform.position, _nextNode.WorldObject.transform.position) < 0.01f)
                {
                    firstNode = false;
                    //Set current node as last on this iternation node.
                    _currentNode = _nextNode;

                    // With false, OnNodeChange keeps the node just set and only updates sorting;
                    // the reached node is then removed from the head of the path.
                    OnNodeChange(false);
                    _pathToWalk.RemoveAt(0);

                    //If we have more nodes to go, set next node.
                    if (_pathToWalk.Count > 0)
                    {
                        _nextNode = _pathToWalk[0];
                    }
                }
                else
                {
                    MoveToPoint(_nextNode.WorldObject.transform.position);

                    // Direction is measured from the starting position until the first node is
                    // reached, then from the current node. Example: moving from (0,0) toward
                    // (1,-1) gives _velocity (1,-1) after NormalizeVelocity.
                    var start = !firstNode && _currentNode != null ? (Vector2)_currentNode.WorldObject.transform.position : (Vector2)initPosition;
                    
                    _velocity = _nextNode.WorldObject.transform.position - (Vector3)start;
                    _velocity.x = NormalizeVelocity(_velocity.x);
                    _velocity.y = NormalizeVelocity(_velocity.y);
                }
                yield return null;
            }
            _nextNode = null;
            _velocity = Vector2.zero;

            if(onArriveCallback != null)
            {
                onArriveCallback();
            }
        }

        protected IEnumerator DirectWalk(Vector2 destination, Action onArriveCallback)
        {
            Vector2 initialPosition = transform.position;
            // Velocity is measured from the fixed starting point, so its signs stay the same for
            // the whole straight walk. Coming within 0.01 units ends the walk and resolves the
            // node under the character.
            while (Vector2.Distance(transform.position, destination) > 0.01f)
            {
                DirectMoveToPoint(destination);
                _velocity = destination - initialPosition;
                _velocity.x = NormalizeVelocity(_velocity.x);
                _velocity.y = NormalizeVelocity(_velocity.y);
                yield return null;
            }

            _currentNode = GridBase.Instance.GetNodeFromVector(transform.position);
            _nextNode = null;

            if (onArriveCallback != null)
            {
                onArriveCallback();
            }
        }

        protected void StopWalk()
        {
            // Velocity is zeroed only when a walk coroutine exists; the path list and _nextNode
            // are left as they are.
            if (_walkPathCoroutine != null)
            {
                StopCoroutine(_walkPathCoroutine);
                _velocity = Vector2.zero;
            }
        }

        private void DirectMoveToPoint(Vector2 point)
        {
            // MoveTowards never steps past the target, so the last frame lands exactly on it.
            transform.position = Vector2.MoveTowards(transform.position, point, Speed * Time.deltaTime);
        }

        private void MoveToPoint(Vector2 point)
        {
            // Steps toward _nextNode's center by at most Speed times the frame time.
            transform.position = Vector2.MoveTowards(transform.position, _nextNode.WorldObject.transform.position, Speed * Time.deltaTime);
        }

        protected float NormalizeVelocity(float velocity)
        {
            // Returns only the sign: 2.5 gives 1, -0.3 gives -1, and 0 gives 0.
            float nVelocity = 0f;
            if (velocity > 0)
                nVelocity = 1;
            else if (velocity < 0)
                nVelocity = -1;
            return nVelocity;
        }

        #endregion

        public virtual void SetService(bool service, bool isTablePoint = false)
        {
            IsService = service;
        }

        public virtual void UpdateServiceTime(float time)
        {

        }

        #region Click

        protected void IncreaseBonusSpeed()
        {
            // Restarting stops the previous timer before it can clear the bonus, so clicks within
            // the cooldown stack. Two clicks give a bonus of 2, which drops to 0 one cooldown
            // after the last click.
            if (_increaseSpeedCoroutine != null)
                StopCoroutine(_increaseSpeedCoroutine);
            _increaseSpeedCoroutine = IncreaseSpeedCoroutine();
            StartCoroutine(_increaseSpeedCoroutine);
        }

        IEnumerator _increaseSpeedCoroutine;
        IEnumerator IncreaseSpeedCoroutine()
        {
            _bonusSpeed += 1;
            yield return new WaitForSeconds(GameSettings.GameConfig.CharClickCooldownTime);
            _bonusSpeed = 0;
        }

        #endregion
    }
}
