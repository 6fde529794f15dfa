/*
 * Reply to ShowAchievements.do that carries the list of achievement records.
 */
using System.Collections.Generic;
using CCGKit;
using UnityEngine;

public class AchievementsResponse : BaseResponseOld
{
    public List<AchievementStrings> Achievements;
}
