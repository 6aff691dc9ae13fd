/*
 * Scrolls a stretched RectTransform by dragging, through a TransformGesture whose state changes
 * reach Scrolled. Began records the start position. Changed moves the transform by the drag
 * converted to parent space, while CheckBorders holds it inside Borders or an elastic zone past
 * them. Ended averages recent per-event moves into a velocity and turns on inertia. Update then
 * carries that velocity with decay; past an edge, CorrectEdgeInertia starts a per-axis bounce back
 * and raises OnBorderReached. The local position written is _startedPosition plus _offsetAbsolute.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Tween;
using Hive;
using TouchScript.Gestures;

public enum Border {Top, Bottom, Left, Right};

public delegate void BorderReachedHandler(object sender, Border border);

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(TransformGesture))]
public class ScrollScaleV2 : MonoBehaviour 
{
	public enum Axis : byte {X = 1, Y = 2, XY = X | Y};

	public Axis ActiveAxis = Axis.XY;

	[Tooltip("Inertia time after gesture release.")]
	public float InertiaTime = 0.5f;

	[Tooltip("Duration of edge bounce effect.")]
	public float BounceTime = 0.5f;

	[Tooltip("Visible \"out of bounds\" zone.")]
	public float ElasticZone;

	[SerializeField][Range(1f, 10f)][Tooltip("The power of \"out of bound\" drag resistance.")]
	private float _elasticDrag = 3f;

	public float ElasticDrag
	{
		get { return _elasticDrag; }
		set { _elasticDrag = Help.Clamp (value, 1f, 10f); }
	}

	[Tooltip("Zone available for scrolling.")]
	public Rect Borders;

	private RectTransform _transform;
	private TransformGesture _gesture;
	private Vector2 _startedPosition; 
	private Vector2 _offsetAbsolute = Vector2.zero;
	private Vector2 _offsetRelative = Vector2.zero;
	private Vector2 _prevPoint = Vector2.zero;
	private bool _underInertia = false;
	private float _inertiaTime = 0f;
	/// <summary>
	/// Holds the elapsed bounce time per axis. A value of 0 means not bouncing, which is why a
	/// bounce starts at 0.000001 rather than 0.
	/// </summary>
	private Vector2 _bounceTime = Vector2.zero;   

	private Vector2 _startedPoint;
	private Vector2 _currentPoint;

	public Vector2 ScreenSize { get { return _transform.rect.size; } }

	public event BorderReachedHandler OnBorderReached;

	public void JumpTo(Vector2 position, bool animate = true)
	{
		// Each axis is clamped with its two limits: BorderRight and BorderLeft for x, BorderTop
		// and BorderBottom for y.
		position = new Vector2 (Help.Clamp(position.x, BorderRight, BorderLeft), Help.Clamp (position.y, BorderTop, BorderBottom));

		_transform.StopAllTweens ();

		if (animate)
		{
			_transform.RunTween (new EaseExponentialOut (new PositionTo (position, 1f, Space.Self)));
		}
		else
			_transform.localPosition = position;
	}

	protected virtual void Awake()
	{
		_gesture = GetComponent<TransformGesture> ();
		_transform = GetComponent<RectTransform> ();

		//have affect on initial transform only when it is in canvas
		_transform.anchorMin = new Vector2 (0f, 0f);
		_transform.anchorMax = new Vector2 (1f, 1f);
		_transform.pivot = new Vector2 (.5f, .5f);
		_transform.offsetMin = new Vector2 (0f, 0f);
		_transform.offsetMax = new Vector2 (0f, 0f);

		// A ring buffer of the last five per-event moves, read on release to estimate velocity.
		_lastOffsets = new Vector2[5];
	}
	protected virtual void Start() 
	{
		_gesture.StateChanged += new EventHandler<GestureStateChangeEventArgs> (Scrolled);
	}

	protected virtual void Update() 
	{
		if (!_underInertia) return;

		// Inertia ends once InertiaTime has passed and each axis is either not bouncing or past
		// BounceTime.
		if (_inertiaTime > InertiaTime && (_bounceTime.y == 0f || _bounceTime.y > BounceTime)
			&& (_bounceTime.x == 0f || _bounceTime.x > BounceTime))
		{
			_underInertia = false;
			_inertiaTime = 0f;
			_bounceTime = Vector2.zero;
		}
		else
		{
			if ((ActiveAxis & Axis.Y) == Axis.Y)
			{
				if (_bounceTime.y == 0f)
				{
					_offsetAbsolute.y += _offsetRelative.y;

					if (_startedPosition.y + _offsetAbsolute.y > ((Borders.height - this.ScreenSize.y) * .5f) - Borders.y)
					{
						CorrectEdgeInertia(true, true);  //BorderBottom
					}
					else if (_startedPosition.y + _offsetAbsolute.y < ((Borders.height - this.ScreenSize.y) * -.5f) - Borders.y)
					{
						CorrectEdgeInertia(true, false);   //BorderTop
					}
					// Velocity decays toward 0 with t = elapsed / InertiaTime. The decay quickens
					// as t grows and reaches 0 when t reaches 1.
					_offsetRelative.y = Mathf.Lerp (_offsetRelative.y, 0f, _inertiaTime / InertiaTime);
				}
				if (_bounceTime.y != 0f)
				{
					// During a bounce the offset eases from the overshoot stored in
					// _offsetRelative down to 0 over BounceTime, landing on the _startedPosition
					// that CorrectEdgeInertia rebased.
					_offsetAbsolute.y = Mathf.Lerp (_offsetRelative.y, 0f, _bounceTime.y / BounceTime);
					_bounceTime.y += Time.smoothDeltaTime;
				}
			}
			if ((ActiveAxis & Axis.X) == Axis.X)
			{
				if (_bounceTime.x == 0f)
				{
					_offsetAbsolute.x += _offsetRelative.x;

					if (_startedPosition.x + _offsetAbsolute.x > ((Borders.width - this.ScreenSize.x) * .5f) - Borders.x)
					{
						CorrectEdgeInertia(false, true);   //BorderLeft
					}
					else if (_startedPosition.x + _offsetAbsolute.x < ((Borders.width - this.ScreenSize.x) * -.5f) - Borders.x)
					{
						CorrectEdgeInertia(false, false);   //BorderRight
					}
					_offsetRelative.x = Mathf.Lerp (_offsetRelative.x, 0f, _inertiaTime / InertiaTime);
				}
				if (_bounceTime.x != 0f)
				{
					_offsetAbsolute.x = Mathf.Lerp (_offsetRelative.x, 0f, _bounceTime.x / BounceTime);
					_bounceTime.x += Time.smoothDeltaTime;
				}
			}
			_transform.transform.localPosition = _startedPosition + _offsetAbsolute;
			_inertiaTime += Time.smoothDeltaTime;
		}
	}

	private void Scrolled(object sender, GestureStateChangeEventArgs e) 
	{
		switch(_gesture.State)
		{
		case Gesture.GestureState.Began:
			_startedPosition = _transform.transform.localPosition;
			_startedPoint =
				_prevPoint =
				_currentPoint = GetCurrentPoint();

			//limit coordinate by active axis
			if ((ActiveAxis & Axis.X) != Axis.X) _startedPoint.x = 0f;
			else 
			if ((ActiveAxis & Axis.Y) != Axis.Y) _startedPoint.y = 0f;

			_underInertia = false;
			_bounceTime = Vector2.zero;

			for (int i = 0; i < _lastOffsets.Length; i++)
				_lastOffsets[i] = Vector2.zero;
			_lastOffsetIdx = 0;

			break;

		case Gesture.GestureState.Changed:
			_prevPoint = _currentPoint;
			_currentPoint = GetCurrentPoint();
			// The world-space drag is taken into the parent's space so the offset matches
			// localPosition units.
			_offsetAbsolute = ToParentSpace(_currentPoint - _startedPoint);

			// CheckBorders may shift both _startedPosition and _offsetAbsolute before they are
			// applied on the next line.
			CheckBorders();

			_transform.transform.localPosition = _startedPosition + _offsetAbsolute;
			//last offset calc
			CacheOffset();

			break;

		case Gesture.GestureState.Ended:
			//last offset calc
			CacheOffset();

			// Velocity is the mean of the nonzero entries only, so a short drag or still frames
			// don't dilute it. For example, moves (4,0) and (6,0) with three zeros give (5,0).
			_offsetRelative = Vector2.zero;
			int count = 0;
			for (int i = 0; i < _lastOffsets.Length; i++)
			{ 
				_offsetRelative += _lastOffsets [i];
				if (_lastOffsets [i] != Vector2.zero) count++;
			}
			if (count > 0) _offsetRelative /= count;
			// _offsetAbsolute is kept, so inertia continues from the released position.
			_startedPoint = Vector2.zero; 
			_inertiaTime = 0f;
			_underInertia = true;

			break;

		case Gesture.GestureState.Cancelled:
		case Gesture.GestureState.Failed:
			break;

		}
	}

	private Vector2 GetCurrentPoint()
	{
		Vector2 res = Game.Instance.WorldCamera.ScreenToWorldPoint(_gesture.ScreenPosition);

		if ((ActiveAxis & Axis.X) != Axis.X) res.x = 0f;
		else 
		if ((ActiveAxis & Axis.Y) != Axis.Y) res.y = 0f;

		return res;
	}

	private int _lastOffsetIdx = 0;
	private Vector2[] _lastOffsets;
	private void CacheOffset()
	{
		// Stores each move in parent space and overwrites the oldest entry once all five slots are
		// full.
		_lastOffsets[_lastOffsetIdx++] = ToParentSpace(_currentPoint - _prevPoint);
		if (_lastOffsetIdx >= _lastOffsets.Length) _lastOffsetIdx = 0;
	}

	private Vector2 ToParentSpace(Vector2 worldOffset)
	{
		return _transform.parent == null ? worldOffset : (Vector2)_transform.parent.worldToLocalMatrix.MultiplyVector(worldOffset);
	}

	/// <summary>
	/// These are local position limits: BorderTop and BorderRight are the lower bounds of y and x,
	/// BorderBottom and BorderLeft the upper. For example, Borders height 1000 at y 0 with a
	/// 600-tall view gives y between -200 and 200.
	/// </summary>
	private float BorderTop { get { return ((Borders.height - this.ScreenSize.y) * -.5f) - Borders.y; } }
	private float BorderBottom { get { return ((Borders.height - this.ScreenSize.y) * .5f) - Borders.y; } }
	private float BorderLeft { get { return ((Borders.width - this.ScreenSize.x) * .5f) - Borders.x; } }
	private float BorderRight { get { return ((Borders.width - this.ScreenSize.x) * -.5f) - Borders.x; } }

	private void CheckBorders()
	{
		if ((ActiveAxis & Axis.Y) == Axis.Y)
		{
			if (_startedPosition.y + _offsetAbsolute.y > BorderBottom)
			{
				CorrectEdgeManual(true, true);
			}
			else if (_startedPosition.y + _offsetAbsolute.y < BorderTop)
			{
				CorrectEdgeManual(true, false);
			}
		}
		if ((ActiveAxis & Axis.X) == Axis.X)
		{
			if (_startedPosition.x + _offsetAbsolute.x > BorderLeft)
			{
				CorrectEdgeManual(false, true);
			}
			else if (_startedPosition.x + _offsetAbsolute.x < BorderRight)
			{
				CorrectEdgeManual(false, false);
			}
		}
	}

	/// <summary>
	/// border is the limit in offset space (the limit minus _startedPosition), and minEdge selects
	/// the upper limit. With ElasticZone 0 the position is pinned to the limit by moving
	/// _startedPosition, so reversing the drag moves back at once. Beyond ElasticZone·ElasticDrag
	/// it is pinned ElasticZone past the limit in the same way. Inside that range the overshoot,
	/// divided by ElasticZone·ElasticDrag, goes through Help.LerpOut toward a shown overshoot of at
	/// most ElasticZone: with zone 50 and drag 3, an overshoot of 75 passes t = 0.5.
	/// </summary>
	private void CorrectEdgeManual(bool vertical, bool minEdge)
	{
		float border = vertical ? ((Borders.height - this.ScreenSize.y) * (minEdge ? .5f: -.5f)) - Borders.y - _startedPosition.y
			: ((Borders.width - this.ScreenSize.x) * (minEdge ? .5f: -.5f)) - Borders.x - _startedPosition.x;
		float position = vertical ? _offsetAbsolute.y : _offsetAbsolute.x;

		float correctingValue = 0f;
		float correctingOffset = 0f;
		if (ElasticZone == 0f)
		{
			correctingValue = border - position;
		}
		else if (minEdge && position > border + ElasticZone * _elasticDrag 
			|| !minEdge && position < border - ElasticZone * _elasticDrag)
		{
			correctingValue = border - position + ElasticZone * (minEdge ? _elasticDrag : -_elasticDrag);
			if (_elasticDrag > 1f) correctingOffset = ElasticZone * (_elasticDrag - 1f) * (minEdge ? -1 : 1f);
		}
		else 
		if (minEdge)
		{
			correctingOffset = border 
				+ Help.LerpOut(0f, ElasticZone, (position - border) / (ElasticZone * _elasticDrag)) - position;
		}
		else
		{
			correctingOffset = border
				- Help.LerpOut(0f, ElasticZone, (border - position) / (ElasticZone * _elasticDrag)) - position;
		}

		if (vertical)
		{
			_startedPosition.y += correctingValue;
			_offsetAbsolute.y += correctingOffset;
		}
		else
		{
			_startedPosition.x += correctingValue;
			_offsetAbsolute.x += correctingOffset;
		}
	}

	/// <summary>
	/// Caps the overshoot at ElasticZone. If the position is past the limit, it rebases
	/// _startedPosition from the displayed position and stores the overshoot in _offsetRelative as
	/// the bounce's starting offset. It then sets the bounce flag and raises OnBorderReached as the
	/// bounce starts. The vertical upper limit reports Bottom and the horizontal upper limit
	/// reports Left.
	/// </summary>
	private void CorrectEdgeInertia(bool vertical, bool minEdge)
	{
		float border = vertical ? ((Borders.height - this.ScreenSize.y) * (minEdge ? .5f: -.5f)) - Borders.y - _startedPosition.y
			: ((Borders.width - this.ScreenSize.x) * (minEdge ? .5f: -.5f)) - Borders.x - _startedPosition.x;
		float position = vertical ? _offsetAbsolute.y : _offsetAbsolute.x;

		// The overshoot past either edge is capped to ElasticZone.
		if (position - border > ElasticZone)
		{
			position = border + ElasticZone;
		}
		else if (border - position > ElasticZone)
		{
			position = border - ElasticZone;
		}

		if (vertical)
		{
			if (minEdge && position - border > 0f || !minEdge && position - border < 0f)
			{
				_startedPosition.y = _transform.transform.localPosition.y + border - position;
				_offsetRelative.y = position - border;
				_bounceTime.y = 0.000001f;
				if (OnBorderReached != null)
					OnBorderReached (this, minEdge ? Border.Bottom : Border.Top);
			}
			else 
				_offsetAbsolute.y = position;
		}
		else 
		{
			if (minEdge && position - border > 0f || !minEdge && position - border < 0f)
			{
				_startedPosition.x = _transform.transform.localPosition.x + border - position;
				_offsetRelative.x = position - border;
				_bounceTime.x = 0.000001f;
				if (OnBorderReached != null)
					OnBorderReached (this, minEdge ? Border.Left : Border.Right);
			}
			else 
				_offsetAbsolute.x = position;
		}

	}
}
