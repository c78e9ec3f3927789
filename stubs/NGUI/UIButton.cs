// Stand-in for NGUI's UIButton: a button component with no visual states.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
