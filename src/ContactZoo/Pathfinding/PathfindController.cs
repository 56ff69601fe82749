using System.Collections.Generic;
using UnityEngine;

namespace ContactZoo.Pathfinding
{
    /// <summary>
    /// Runs the requested path searches on the main thread from Update, one Pathfinder each, in
    /// the order they were asked for, and hands each path to its requester's callback.
    /// </summary>
    public class PathfindController : Singleton<PathfindController>
    {
        public delegate void PathfindingComplete(List<Node> path);

        private readonly Queue<Pathfinder> _jobs = new Queue<Pathfinder>();

        public void RequestPathfind(Node start, Node end, PathfindingComplete callback)
        {
            _jobs.Enqueue(new Pathfinder(start, end, callback));
        }

        /// <summary>
        /// Requests made by a callback wait for the next frame.
        /// </summary>
        private void Update()
        {
            for (int count = _jobs.Count; count > 0; count--)
            {
                Pathfinder job = _jobs.Dequeue();
                job.FindPath();
                job.NotifyComplete();
            }
        }
    }
}
