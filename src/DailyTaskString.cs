/*
 * String-typed record for a daily bonus or task, with its reward lists.
 */
using System.Collections.Generic;
using CCGKit;
using UnityEngine;
public class DailyTaskString
{
    public string typeOfDailyBonus;
    public string dayNumber;
    public string daysLeft;
    public string level;
    public string id;
    public string name;
    public string description;
    public string graphicPartName;
    public string mark;
    public string additionIntData;
    public string totalCount;
    public string count;
    public string obtained;
    public string remainingTime;
    /// <summary>
    /// remainingTime and RemainingTime are two separate fields, because C# names are
    /// case-sensitive.
    /// </summary>
    public string RemainingTime;
    public List<ResourceStringData> Rewards;
    /// <summary>
    /// Rewards and ObtainedRewards are separate lists of ResourceStringData.
    /// </summary>
    public List<ResourceStringData> ObtainedRewards;
}
