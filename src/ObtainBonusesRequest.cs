/*
 * SimpleData request that carries a bonus-type string and a task-ID string.
 */
using CCGKit;
using UnityEngine;

public class ObtainBonusesRequest:SimpleData
{
    public string typeOfDailyBonus;
    public string taskID;
}
