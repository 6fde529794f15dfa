/*
 * Data shapes for inventory items. ResourceData and its subclasses hold the server's typed record:
 * type, amount stat and card type. ResourceStringData is the all-string form. ResourceStatic, with
 * DustProps, describes an item type's static configuration, such as localised name, price and dust
 * properties.
 */
using System.Collections.Generic;


namespace CCGKit
{
    public class ResourceData
    {
        public string Type;
        public IncomingStat Amount;
        public int CardTypeID;
    }
    
    public class BoxType : ResourceData
    {
       
    }
    
    public class CardResourceData : ResourceData
    {
        public int cardTypeId;
    }

    
    public class ResourceStringData
    {
        public string Type;
        public string Name;
        public string Count;
        public string CardTypeID { get; set; }
    }
    public class ResourceStatic
    {
        public int ItemTypeId;
        /// <summary>
        /// Name and Description are keyed by localisation code.
        /// </summary>
        public Dictionary<string, string> Name;
        public string GraphicPartName;
        public string Type;
        public Dictionary<string, string> Description;
        public string ResourceID;
        public ResourceType ResourceType;
        public bool Hidden;
        public bool Usable;
        public float PriceInGems;
        public bool AvailableToBuy;
        public DustProps DustProperties;
    }
    
    public class DustProps
    {
        public List<int> Evolutions;
        public int Exp;
        public int Level;
    }
}
