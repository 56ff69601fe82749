/*
 * Moves the player character through a queue of requested destinations and keeps its animator in
 * step with its movement. Init walks the player in from an entry node to the level's stand
 * position and sets IsReady on arrival. Other code enqueues destinations with AddToQueue; each one
 * gets a numbered on-screen badge, and the player walks to the head of the queue whenever it is
 * not in service. Arriving runs the point's callback and dequeues it, and ending service through
 * SetService moves on to the new head, so the queue drains one point at a time.
 */
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Pathfinding;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ContactZoo.Characters
{
	public class PlayerController : Character, IPointerClickHandler
	{
		#region consts

		private const string ANIMATOR_MOVING_VECTOR_STR = "MovingVector";
		private const string ANIMATOR_WALK_DOWN_STR = "WalkDown";
		private const string ANIMATOR_WALK_RIGHT_STR = "WalkRight";
		private const string ANIMATOR_SERVICE_STR = "IsService";
		private const string ANIMATOR_CONVERSATION_STR = "IsConversating";
		private const string ANIMATOR_IS_HAPPY = "IsHappy";

		#endregion

		#region UNITY COMPONENTS
		[SerializeField] private PlayerQueueImage _queueImagePrefab = null;
		#endregion

		#region	VARIABLES

		[SerializeField]
		private float _verticalOffset = 1.8f;

		private PlayerStats _playerStats = null;

		/// <summary>
		/// Visit order: index 0 is the current target, and each badge shows its list position plus
		/// one.
		/// </summary>
		private List<QueuePoint> _pointsToVisit = new List<QueuePoint>();
		private List<PlayerQueueImage> _queueImages = new List<PlayerQueueImage>();
		#endregion

		#region PROPERTIES

		public override ICharacterStats Stats { get { return _playerStats; } }

		/// <summary>
		/// False from Init until the entry walk reaches the stand position.
		/// </summary>
		public bool IsReady { get; private set; }
		#endregion

		#region BEHAVIOUR METHODS

		public void Init(PlayerStats stats, Node enterPoint)
		{
			_playerStats = stats;
			IsReady = false;
			// The level counts as a standard level if this cast succeeds and as a bonus level
			// otherwise; the two use different stand points.
			var standardLevelController = Singleton<BaseLevelController>.Instance as StandardLevelController;
			if (standardLevelController != null)
			{
				InitialWalk(enterPoint.WorldObject.transform.position, standardLevelController.TablePoint.TableObject.PlayerStandPosition.position, () =>
				{
					CurrentPoint = standardLevelController.TablePoint;
					standardLevelController.TablePoint.SetPlayer(this);
					IsReady = true;
				});
			}
			else
			{
				var bonusLvlController = Singleton<BaseLevelController>.Instance as BonusLevelController;
				InitialWalk(enterPoint.WorldObject.transform.position, bonusLvlController.BonusPoint.LevelObject.PlayerStandPosition.position, () =>
				{

					SetDirectToLevelPoint(bonusLvlController.BonusPoint, null);
					bonusLvlController.BonusPoint.SetPlayer(this);
					IsReady = true;
				});
			}
			_vizualization.SetVerticalOffset(_verticalOffset);
			// A high sorting order draws the player over sprites with a lower order in the same
			// sorting layer.
			_vizualization.SpriteRenderer.sortingOrder = 32000;
		}

		private void Update()
		{
			SetAnimatorValues();
		}

		/// <summary>
		/// Registers the player at the point at once, with no walk and no queue entry.
		/// </summary>
		public void SetToLevelPoint(ILevelPoint point)
		{
			point.SetPlayer(this);
			CurrentPoint = point;
		}

		private void SetDirectToLevelPoint(ILevelPoint point, Action onArriveCallback)
		{
			// Sent only while no other player holds the point, which the check tests again; when
			// it is held nothing happens, and the caller's callback never runs.
			if (point.LevelObject.PlayerStandPosition != null && point.Player == null)
			{
				QueuePoint queuePoint = new QueuePoint
				{
					Callback = () =>
					{
						point.SetPlayer(this);
						CurrentPoint = point;
						onArriveCallback?.Invoke();
					},
					CheckFunction = () => { return point.Player == null && point.LevelObject.PlayerStandPosition != null; },
					point = point.LevelObject.PlayerStandPosition.position,
					Object = point
				};

				SendPlayerToPoint(queuePoint);
			}
		}

		#endregion

		#region ANIMATIONS
		public override void SetService(bool service, bool isTableService = false)
		{
			base.SetService(service, isTableService);
			// Table service drives the service animation; any other service drives the
			// conversation animation.
			_animator.SetBool(isTableService ? ANIMATOR_SERVICE_STR : ANIMATOR_CONVERSATION_STR, service);
			if (!service)
			{
				// When service ends, the queue resumes at its head.
				SetToNextQueuePoint();
			}
		}
		#endregion

		#region WALK METHODS

		/// <summary>
		/// Works as a toggle: passing an object that is already queued removes its point instead of
		/// adding a second one. position is where the player walks; pointPosition is where the
		/// badge is placed.
		/// </summary>
		public void AddToQueue(object obj, Vector3 position, Action arriveCallback, Func<bool> checkFunction, Vector3 pointPosition)
		{
			if (IsObjectInQueue(obj))
			{
				RemovePointByObject(obj);
				return;
			}

			QueuePoint queuePoint = new QueuePoint()
			{
				Object = obj,
				point = position,
				Callback = arriveCallback,
				CheckFunction = checkFunction,
				PointPosition = pointPosition
			};
			TryAddQueuePoint(queuePoint);
		}

		private void TryAddQueuePoint(QueuePoint point)
		{
			if (IsObjectInQueue(point.Object))
			{
				RemovePointByObject(point.Object);
			}
			else
			{
				PlayerQueueImage image = GameObject.Instantiate(_queueImagePrefab);
				// The badge number is the 1-based slot the point will take: with two points
				// queued, the new one shows 3.
				image.SetNumber(_pointsToVisit.Count + 1);
				Singleton<BaseLevelController>.Instance.PlaceUIObject(image.RectTransform, point.PointPosition);
				point.Image = image;
				_pointsToVisit.Add(point);
			}

			if (!IsService)
			{
				// Always sends the player toward the head, not the point just added, so later
				// requests wait their turn.
				SendPlayerToPoint(_pointsToVisit[0]);
			}
		}

		private void SendPlayerToPoint(QueuePoint queuePoint)
		{
			// If the check fails, the point stays queued and the player stays where it is.
			if (queuePoint.CheckFunction.Invoke())
			{
				if (CurrentPoint != null)
				{
					// Frees the current point before leaving so that another character can take
					// it.
					CurrentPoint.SetPlayer(null);
				}
				WalkToPoint(queuePoint.point, () =>
				{
					queuePoint.Callback.Invoke();
					// The callback runs before dequeuing, so a callback that starts service keeps
					// RemoveQueuePoint from moving straight on.
					RemoveQueuePoint(queuePoint);
				});
			}
		}

		private void SetToNextQueuePoint()
		{
			if (_pointsToVisit.Count > 0)
			{
				QueuePoint nextPoint = _pointsToVisit[0];
				if (nextPoint.Object != null && nextPoint.CheckFunction.Invoke())
				{
					SendPlayerToPoint(nextPoint);
				}
				else
				{
					// A head whose object is gone or whose check fails is dropped; while idle,
					// RemoveQueuePoint then tries the next head, so invalid points are skipped one
					// after another.
					RemoveQueuePoint(nextPoint);
				}
			}
		}

		private void RemoveAllQueuePoints()
		{
			if (_pointsToVisit.Count > 0)
			{
				foreach (QueuePoint queuePoint in _pointsToVisit)
				{
					if (queuePoint.Image != null)
					{
						Destroy(queuePoint.Image.gameObject);
					}
				}
				_pointsToVisit.Clear();
			}
		}

		private void RemoveQueuePoint(QueuePoint queuePoint)
		{
			bool isProceed = false;
			if (_pointsToVisit.Contains(queuePoint))
			{
				// Computed before removal: only dropping the head while idle interrupts the
				// current walk. Removing B from [A, B] leaves the walk to A alone; removing A
				// stops that walk and heads for B.
				isProceed = !IsService && _pointsToVisit.IndexOf(queuePoint) == 0;

				if (queuePoint.Image != null)
				{
					Destroy(queuePoint.Image.gameObject);
				}
				_pointsToVisit.Remove(queuePoint);
				// Renumbers the badges so they stay 1-based with no gaps after a removal.
				RecalculateQueuePoints();
			}
			if (isProceed)
			{
				StopWalk();
				SetToNextQueuePoint();
			}
		}

		public void RemovePointByObject(object obj)
		{
			// Objects are matched by reference, and only the first match is removed.
			QueuePoint queuePoint = (from QueuePoint x in _pointsToVisit where x.Object == obj select x).FirstOrDefault();
			if (queuePoint != null)
			{
				RemoveQueuePoint(queuePoint);
			}
		}

		public bool IsObjectInQueue(object obj)
		{
			return (from QueuePoint x in _pointsToVisit where x.Object == obj select x).Any();
		}

		private void RecalculateQueuePoints()
		{
			for (int i = 0; i < _pointsToVisit.Count; i++)
			{
				if (_pointsToVisit[i].Image != null)
				{
					_pointsToVisit[i].Image.SetNumber(i + 1);
				}
			}
		}

		#endregion

		private void SetAnimatorValues()
		{
			float currentVelocity = Mathf.Abs(_velocity.magnitude);

			float normalizedVelocityX = NormalizeVelocity(_velocity.x);
			float normalizedVelocityY = NormalizeVelocity(_velocity.y);

			_animator.SetFloat(ANIMATOR_MOVING_VECTOR_STR, currentVelocity);
			// Y is negated so that walking toward negative Y gives a positive WalkDown value.
			_animator.SetFloat(ANIMATOR_WALK_DOWN_STR, -normalizedVelocityY);
			_animator.SetFloat(ANIMATOR_WALK_RIGHT_STR, normalizedVelocityX);

			if (currentVelocity > 0f)
			{
				_animator.speed = Speed * _animationSpeedCoefficient;
			}
			else
			{
				// Resets playback speed when standing still, so idle and service animations are
				// not scaled by walking speed.
				_animator.speed = 1f;
			}
		}

		#region INTERFACE

		public void OnPointerClick(PointerEventData eventData)
		{
			IncreaseBonusSpeed();
		}

		public void SetHappy(bool isHappy)
		{
			_animator.SetBool(ANIMATOR_IS_HAPPY, isHappy);
		}

		#endregion

		/// <summary>
		/// Object is the identity used to find duplicates and removals; CheckFunction must pass
		/// before each walk.
		/// </summary>
		private class QueuePoint
		{
			public object Object;
			public Action Callback;
			public Func<bool> CheckFunction;
			public Vector3 point;
			public PlayerQueueImage Image;
			public Vector3 PointPosition;
		}
	}
}
