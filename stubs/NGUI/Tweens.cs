// Stand-in for the NGUI widget kit: the tweens. A tween runs while enabled, moving its factor toward
// the end of its play (1 forward, 0 in reverse) over duration, then stops and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public float tweenFactor;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	[SerializeField] int mDirection = 1;

	public void PlayForward() { Play(1); }
	public void PlayReverse() { Play(-1); }
	void Play(int direction) { mDirection = direction; enabled = true; }

	public void ResetToBeginning() {
		tweenFactor = mDirection > 0 ? 0f : 1f;
		Sample(tweenFactor);
	}

	void Update() {
		tweenFactor = Mathf.Clamp(tweenFactor + mDirection * (duration > 0f ? Time.deltaTime / duration : 1f), 0f, 1f);
		Sample(tweenFactor);
		if (tweenFactor == (mDirection > 0 ? 1f : 0f)) {
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected abstract void Sample(float factor);
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.zero, to = Vector3.one;
	protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener {
	public Vector3 from, to;
	protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenAlpha : UITweener {
	public float from = 0f, to = 1f, value = 1f;
	/// <summary>
	/// This stub only stores the faded value, unlike NGUI, whose TweenAlpha applies it to the
	/// widget's alpha.
	/// </summary>
	protected override void Sample(float factor) { value = from + (to - from) * factor; }
}

public class TweenColor : UITweener {
	public Color from = Color.white, to = Color.white, value = Color.white;
	/// <summary>
	/// This stub only stores the colour, unlike NGUI, whose TweenColor applies it to the widget's
	/// colour.
	/// </summary>
	protected override void Sample(float factor) { value = Color.Lerp(from, to, factor); }
}
