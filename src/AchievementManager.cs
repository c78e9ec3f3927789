using UnityEngine;

/// <summary>
/// The Manager object's achievement service; the map achievements are in AchievementConfiguration.
/// </summary>
public class AchievementManager : MonoBehaviour
{
}
