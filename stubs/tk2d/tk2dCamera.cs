// Stand-in for 2D Toolkit (tk2d): tk2dCamera, the GUI camera's native resolution, set in the scene, and its target resolution, the screen's.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 540;
	public Vector2 NativeResolution { get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); } }
	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }
}
