using UnityEngine;

/// <summary>
/// The Manager object's panel service; the screens reach it through Manager.PanelManager.
/// </summary>
public class PanelManager : MonoBehaviour
{
}
