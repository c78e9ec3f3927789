using UnityEngine;

/// <summary>
/// A component of the Manager object that Manager.VersionControl hands out; it holds nothing and does nothing.
/// </summary>
public class VersionControl : MonoBehaviour
{
}
