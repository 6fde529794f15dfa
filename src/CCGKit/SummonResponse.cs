using System;
using System.Collections.Generic;

namespace CCGKit
{
    /// <summary>
    /// Json-дата с информацией об окнах рекрутинга
    /// меняются с серверу только в случае запроса на получения списка окон рекрутинга
    /// </summary>
    [System.Serializable]
    public class SummonTypes : BaseResponse
    {
        /// <summary>
        /// One entry per recruitment window. The RecruitmentType of a SummonRequest picks which one
        /// is used.
        /// </summary>
        public List<SummonData> Recruitments;
    }

    /// <summary>
    /// JSon initialised with Tools Data, actually is the CardsFromCollection on server side
    /// Json-дата с информацией о начитсленных картах. 
    /// происхдит от текущего GameController'a, меняются только в случае запроса на получение магазина
    /// </summary>
    [Serializable]
    public class SummonResponse : BaseResponse
    {
        // Список карт выдаваемых игроку
        public List<SummonedCard> Cards;
    }


    /// <summary>
    /// Дата класс для одной выданной карты
    /// </summary>
    [Serializable]
    public class SummonedCard
    {
        // Тип выданной карты
        public int CardTypeID;
    }

    /// <summary>
    /// Дата класс для запроса на инструмент. Может возвращать список карт(если Summon) или только одну карту(если Dakon)
    /// </summary>
    [Serializable]
    public class SummonRequest : SimpleData
    {
        // Тип рекрутинга (Summon;Dakon)
        public string RecruitmentType;
        // Предмет, использованный для крафта
        public string ItemType;
    }
}
