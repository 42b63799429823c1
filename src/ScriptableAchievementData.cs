/*
 * An editor asset holding a list of achievement definitions.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementData", menuName = "AchievementData", order = 3)]
public class ScriptableAchievementData : ScriptableObject {
    public List<AchievementData> achievements;
}
