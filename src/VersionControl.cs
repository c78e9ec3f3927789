using UnityEngine;

/// <summary>
/// The Manager object's version service; the version text is Manager.Version.
/// </summary>
public class VersionControl : MonoBehaviour
{
}
