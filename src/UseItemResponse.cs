/*
 * Response that adds three string fields: PlayerBlessedRemainingTime, BannerGpn and DescText.
 */
using CCGKit;
using UnityEngine;

public class UseItemResponse : BaseResponse
{
    public string PlayerBlessedRemainingTime;
    public string BannerGpn;
    public string DescText;
}
