/*
 * Response holding two single DailyTaskString entries and a list of task entries.
 */
using System.Collections.Generic;
using CCGKit;
using UnityEngine;

public class DailyBonusesResponse : BaseResponseOld
{
    public DailyTaskString DailyBonuses;
    public DailyTaskString PremiumBonuses;
    public List<DailyTaskString> Tasks;
}
