/*
 * Request payload that adds three integer card fields to SimpleData.
 */
using CCGKit;
using UnityEngine;

public class DisenchantData :SimpleData
{
    public int cardID;
    public int cardType;
    public int cardCount;
}
