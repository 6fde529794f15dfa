/*
 * Request body that PopupAchievements sends to ObtainAchievementReward.do, carrying the
 * achievement's ID.
 */
using CCGKit;
using UnityEngine;

public class ObtainAchievmentRequest:SimpleData
{
    public int achievementID;
}
