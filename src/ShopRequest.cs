/*
 * Purchase request carrying a purchase ID, an offer ID and store receipt strings, all string
 * fields defaulting to empty.
 */
using CCGKit;
using UnityEngine;
using UnityEngine.Purchasing;

public class BuySomethingRequest : SimpleData
{
    public string purchaseID = "";
    public StoreReceiptData receipt;
    public int offerID;
}
/// <summary>
/// Receipt parts: payload, transaction ID, store name and signature, each defaulting to an empty
/// string.
/// </summary>
public class StoreReceiptData
{
    public string Payload = "";
    public string TransactionID = "";
    public string Store = "";
    public string Signature = "";
}
