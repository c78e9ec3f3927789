// Stand-in for NGUI's UIAtlas: a sprite atlas with no textures.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
