// Stand-in for the UI kit: a button's sprite name, a label's text and a slider's value.
using System;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public string normalSprite;
}

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UISlider : MonoBehaviour
{
	float current;
	// Kept within 0..1, as a slider is.
	public float value { get { return current; } set { current = Math.Max(0f, Math.Min(1f, value)); } }
}
