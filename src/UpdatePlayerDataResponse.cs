/*
 * Response type that adds no members to BaseResponse.
 */
using CCGKit;
using UnityEngine;

public class UpdatePlayerDataResponse : BaseResponse
{
}
