/*
 * SimpleData request that names the item type to use, as a string.
 */
using CCGKit;
using UnityEngine;

public class UseItemRequest : SimpleData
{
    public string itemType;
}
