/*
 * Scene character contract exposing stats, current level point, service flag and Transform, with
 * calls to walk, toggle service and update service time.
 */
using System;
using ContactZoo.Level;
using UnityEngine;

namespace ContactZoo.Characters
{
    public interface ICharacter
    {
        ICharacterStats Stats { get; }
        ILevelPoint CurrentPoint { get; }
        bool IsService { get; }
        Transform Transform { get; }
        /// <summary>
        /// onArriveCallback defaults to null, so callers may walk without one.
        /// </summary>
        void WalkToPoint(Vector2 point, Action onArriveCallback = null);
        void SetService(bool service, bool isTablePoint = false);
        void UpdateServiceTime(float time);
    }
}
