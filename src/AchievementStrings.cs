/*
 * String-typed achievement record; PopupAchievements builds one RuntimeAchievement from each
 * record returned by ShowAchievements.do.
 */
using System.Collections.Generic;
using CCGKit;
using UnityEngine;
public class AchievementStrings
{
    public string id; 
    public string graphicPartName;
    public string name;
    public string description;
    public string mark;
    public string additionIntData;
    public string progress;
    public string needed;
    public string obtained;
    public string chain;
    /// <summary>
    /// Reward entries for this achievement, as ResourceStringData.
    /// </summary>
    public List<ResourceStringData> Rewards;
}
