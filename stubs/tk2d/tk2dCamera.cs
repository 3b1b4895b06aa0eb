// Stand-in for 2D Toolkit (tk2d): tk2dCamera, the GUI camera's native and target resolutions, set by the host.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	[SerializeField] Vector2 nativeResolution = new Vector2(960f, 540f);
	[SerializeField] Vector2 targetResolution = new Vector2(960f, 540f);
	public Vector2 NativeResolution { get { return nativeResolution; } set { nativeResolution = value; } }
	public Vector2 TargetResolution { get { return targetResolution; } set { targetResolution = value; } }
}
