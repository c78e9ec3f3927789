using UnityEngine;

/// <summary>
/// A component of the Manager object that Manager.PanelManager hands out; it holds nothing and does nothing.
/// </summary>
public class PanelManager : MonoBehaviour
{
}
