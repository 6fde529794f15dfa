/*
 * Response type that adds one read-write BattleData property to BaseResponse.
 */
using UnityEngine;


public class BatlleBossResponse : BaseResponse
{
    public CCGKit.BattleData BattleData {
        get;
        set;
    }
}
