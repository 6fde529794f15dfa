/*
 * Abstract base for server responses, carrying a success string, player state, dialog messages,
 * obtained items, battle data and errors.
 */
using UnityEngine;

public abstract class BaseResponse
{
	public string Success;
	public PlayerServerData		Player;
	public System.Collections.Generic.List<DialogMessage>	DialogMessages;
	public System.Collections.Generic.List<CCGKit.ResourceData>	ObtainedResources;
	public System.Collections.Generic.List<CCGKit.ResourceStringData>		ObtainedRewards;
	public CCGKit.Defender	Defender;
	public CCGKit.BossData		Boss;
	public LevelUpData	LevelUp;
	public string ErrorCode;
	public string Error;
	/// <summary>
	/// Error held as an object, alongside the ErrorCode and Error strings.
	/// </summary>
	public ResponseError	error;
	public string Action;
	public System.Collections.Generic.List<CCGKit.ResourceData>	ObtainedCards;
}
