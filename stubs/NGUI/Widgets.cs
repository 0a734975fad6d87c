// Stand-in for the NGUI widget kit: the widgets, buttons, text list, slider and event lists that the
// game calls, built on the engine stand-in. There is no renderer: the host prints what they hold.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
}

public class UILabel : UIWidget {
	public string text = "";
	public bool autoResizeBoxCollider = true;
}

public class UISprite : UIWidget {
	public float fillAmount = 1f;
}

public class UITexture : UIWidget {}

public class UI2DSprite : UIWidget {}

public class UISlider : MonoBehaviour {
	[SerializeField] float mValue;
	/// <summary>Kept between 0 and 1.</summary>
	public float value { get { return mValue; } set { mValue = Mathf.Clamp(value, 0f, 1f); } }
}

public class UITextList : MonoBehaviour {
	public List<string> paragraphs = new List<string>();
	public void Add(string text) { paragraphs.Add(text); }
	public void Clear() { paragraphs.Clear(); }
}

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

/// <summary>Press and release lists on an object, as a drag starts and ends.</summary>
public class UIEventTrigger : MonoBehaviour {
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
}

public class EventDelegate {
	public delegate void Callback();
	readonly Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute() { mCallback(); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Execute(List<EventDelegate> list) {
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
}
