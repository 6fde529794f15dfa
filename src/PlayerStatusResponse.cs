/*
 * Response whose only added member is a PlayerServerData field named player.
 */
using CCGKit;
using UnityEngine;

public class PlayerStatusResponse : BaseResponse
{
    public PlayerServerData player;
}
