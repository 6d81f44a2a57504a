/*
 * Once at start, rescales each active GUITexture and GUIText on this object and its children from
 * a layout made for an 800 by 480 screen to the actual screen size.
 */
using UnityEngine;

public class GuiScale : MonoBehaviour 
{
	int idx;
	
	// Use this for initialization
	void Start () 
	{
		float scaleX = Screen.width/800.0f;
		float scaleY = Screen.height/480.0f;
		foreach(GUITexture imgui in gameObject.GetComponentsInChildren<GUITexture>()) {
			float newX = imgui.pixelInset.x * scaleX;
			float newY = imgui.pixelInset.y * scaleY;
			float newW = imgui.pixelInset.width * scaleX;
			float newH = imgui.pixelInset.height * scaleY;
			imgui.pixelInset = new Rect(newX,newY,newW,newH);
		}
		foreach(GUIText textgui in gameObject.GetComponentsInChildren<GUIText>()) {
			float newX = textgui.pixelOffset.x * scaleX;
			float newY = textgui.pixelOffset.y * scaleY;
			textgui.pixelOffset = new Vector2(newX,newY);
			// Font size uses only the width factor and is floored; at scaleX 1.5, size 15 becomes
			// 22.
			textgui.fontSize = Mathf.FloorToInt(textgui.fontSize*scaleX);
		}
	}
}
