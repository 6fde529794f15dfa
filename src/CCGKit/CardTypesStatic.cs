/*
 * StaticData container that holds the list of card types.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class CardTypesStatic:StaticData
    {
        public List<CardType> _cardTypes { get; set; }
    }
}
