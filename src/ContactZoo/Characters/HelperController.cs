/*
 * A helper character that walks into the level to a station point and then moves between points on
 * request. Init walks it from an entry node to its first point and sets IsReady only after
 * arrival. AddWalkPoint walks at once when idle. While serving, it queues the point instead, and
 * ending service resumes from the most recent queued point. Update feeds velocity into walk
 * animation parameters, and clicks raise bonus speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Pathfinding;

namespace ContactZoo.Characters
{
    public class HelperController : Character, IHelper, IPointerClickHandler
    {
        private const string ANIMATOR_MOVING_VECTOR_STR = "MovingVector";
        private const string ANIMATOR_WALK_DOWN_STR = "WalkDown";
        private const string ANIMATOR_WALK_RIGHT_STR = "WalkRight";

        private const string ANIMATOR_IS_CONVERSATING_STR = "IsConversating";
        private const string ANIMATOR_IS_HAPPY = "IsHappy";
                
        private ICharacterStats _stats;
        
        private StandardLevelController _levelController;

        public override ICharacterStats Stats
        {
            get { return _stats; }
        }

        public bool IsReady { get; private set; }

        /// <summary>
        /// Points requested while serving, held without duplicates. A point leaves the list on
        /// arrival there, or when service ends and it has no customer.
        /// </summary>
        private List<IStationPoint> _pointsToVisit;

        public void Init(IHelperConfig config, IStationPoint walkPoint, Node enterNode)
        {
            _pointsToVisit = new List<IStationPoint>();

            IsReady = false;

            _stats = config.Stats;

            _levelController = Singleton<BaseLevelController>.Instance as StandardLevelController;

            _baseSpeed = config.BaseSpeed;

            _animator.runtimeAnimatorController = config.AnimatorController;
            _vizualization.SetVerticalOffset(config.VerticalOffset);

            // The helper is registered on the point before it starts walking, so the point is
            // linked to it during the entrance walk.
            walkPoint.SetHelper(this);
            InitialWalk(enterNode.WorldObject.transform.position, walkPoint.StationObject.PlayerStandPosition.position, () =>
            {
                SetToLevelPoint(walkPoint);
                IsReady = true;
            });
        }

        public void SetToLevelPoint(IStationPoint point, Action onArriveCallback = null)
        {
            // The request is dropped, not queued, if the point already has a player or lacks a
            // stand position.
            if(point.Player == null && point.LevelObject != null && point.LevelObject.PlayerStandPosition != null)
            {
                if(CurrentPoint != null)
                {
                    // The old point is released at departure, but the new one is claimed only on
                    // arrival, so another player can take it during the walk; then the helper
                    // does not take it.
                    CurrentPoint.SetPlayer(null);
                }
                WalkToPoint(point.LevelObject.PlayerStandPosition.position, () =>
                {
                    // If the point was taken meanwhile, the helper stays there without a
                    // CurrentPoint change, and the callback does not run.
                    if(!point.SetPlayer(this))
                        return;
                    CurrentPoint = point;

                    if(_pointsToVisit.Contains(point))
                    {
                        _pointsToVisit.Remove(point);
                    }

                    if(onArriveCallback != null)
                    {
                        onArriveCallback();
                    }
                });
            }
        }

        private void Update()
        {
            UpdateWalkAnimator();
        }

        private void UpdateWalkAnimator()
        {
            float magnitude = Mathf.Abs(_velocity.magnitude);
            float velocityX = NormalizeVelocity(_velocity.x);
            float velocityY = NormalizeVelocity(_velocity.y);

            _animator.SetFloat(ANIMATOR_MOVING_VECTOR_STR, magnitude);
            // WalkDown is negated so that moving down the screen gives a positive value.
            _animator.SetFloat(ANIMATOR_WALK_DOWN_STR, -velocityY);
            _animator.SetFloat(ANIMATOR_WALK_RIGHT_STR, velocityX);

            // While moving, animation speed follows walk speed. At rest it returns to normal
            // speed.
            if (magnitude > 0)
                _animator.speed = Speed * _animationSpeedCoefficient;
            else
                _animator.speed = 1;
        }

        public override void SetService(bool isService, bool isTableService = false)
        {
            base.SetService(isService);

            _animator.SetBool(ANIMATOR_IS_CONVERSATING_STR, isService);

            // When service ends, the most recently queued point is handled first. It is visited
            // only if a customer is still there, and otherwise it is dropped and the next most
            // recent one is tried.
            while(!isService && _pointsToVisit.Count > 0)
            {
                if(_pointsToVisit[_pointsToVisit.Count - 1].Customer != null)
                {
                    SetToLevelPoint(_pointsToVisit[_pointsToVisit.Count - 1]);
                    break;
                }
                else
                {
                    _pointsToVisit.RemoveAt(_pointsToVisit.Count - 1);
                }
            }
        }

        public void AddWalkPoint(IStationPoint point)
        {
            // During service, the point is remembered for later. Otherwise the helper heads there
            // immediately.
            if(IsService)
            {
                if(!_pointsToVisit.Contains(point))
                {
                    _pointsToVisit.Add(point);
                }
            }
            else
            {
                SetToLevelPoint(point);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Each click on the helper raises its bonus speed.
            IncreaseBonusSpeed();
        }

        public void SetHappy(bool isHappy)
        {
            _animator.SetBool(ANIMATOR_IS_HAPPY, isHappy);
        }
    }
}
