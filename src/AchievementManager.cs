using UnityEngine;

/// <summary>
/// A component of the Manager object that Manager.AchManager hands out; it holds nothing and does nothing.
/// </summary>
public class AchievementManager : MonoBehaviour
{
}
