// Stand-in for the UI kit (NGUI): panels, widgets, buttons, checkboxes and sliders as plain
// components that keep what the scripts set. Nothing is drawn; the player reads them to show the
// screen.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UISprite : UIWidget
{
	public string spriteName = "";

	public void MakePixelPerfect() { }
}

public class UIFilledSprite : UISprite
{
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}

/// <summary>A click turns it over and tells its own object OnActivate.</summary>
public class UICheckbox : MonoBehaviour
{
	public bool isChecked;

	void OnClick()
	{
		isChecked = !isChecked;
		SendMessage( "OnActivate", isChecked, SendMessageOptions.DontRequireReceiver );
	}
}

public class UISlider : MonoBehaviour
{
	public float sliderValue = 1f;
}

public class UIAnchor : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;
}

public static class NGUITools
{
	public static void SetActive( GameObject go, bool state )
	{
		go.SetActive( state );
	}
}
