// Stand-in for the system-font label (UISysFontLabel): keeps its text.
using UnityEngine;

public class UISysFontLabel : MonoBehaviour
{
	public string Text = "";
}
