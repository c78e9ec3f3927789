// Stand-in for NGUI's UIPanel: holds its clipping rectangle, draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}
