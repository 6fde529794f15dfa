/*
 * Shop data types: ShopLotStrings describes one offer and its contents, and ShowShopResponce
 * carries two lists of such offers.
 */
using System;
using System.Collections.Generic;
using CCGKit;
using UnityEngine;
/// <summary>
/// ShopData declares no members.
/// </summary>
public class ShopData
{
    
}
public class ShopLotStrings
{
    public int OfferID;
    public String PurchaseID;
    /// <summary>
    /// Name, Description and both AdditionalString fields are string-to-string maps, not single
    /// strings.
    /// </summary>
    public Dictionary<string, string> Name;
    public Dictionary<string, string> Description;
    public bool Popular;
    public bool Profitably;
    public bool ForPremium;
    public Dictionary<string, string> AdditionalString;
    public Dictionary<string, string> AdditionalString1;
    public string GraphicPart;
    public string additionalGraphicPart;
    public int ShowedCardTypeID;
    public int ShowedCardRarity;
    public int Count;
    public int BonusCount;
    public bool BuyOnce;
    public int BuyCount;
    public bool IsInfinite;
    public long RemainingTime;
    /// <summary>
    /// Content and AdditionalContent are separate lists of ResourceData.
    /// </summary>
    public List<ResourceData> Content;
    public List<ResourceData> AdditionalContent;
    public int PriceInPremium;
}
public class ShowShopResponce : BaseResponse
{
    /// <summary>
    /// Premiums and SpecialOffers share one lot type but are kept as separate lists.
    /// </summary>
    public List<ShopLotStrings> Premiums;
    public List<ShopLotStrings> SpecialOffers;
}
