using System;
using System.Collections.Generic;
using UnityEngine;

namespace CCGKit
{
    /// <summary>
    /// json с данными для получения прогресса региона
    /// </summary>
    [Serializable]
    public class SingleRegionProgressData : SimpleData
    {
        /// <summary>
        /// идентификатор региона
        /// </summary>
        public int regionID;
    }

    /// <summary>
    /// Дата класс для выполнения поиска
    /// </summary>
    [Serializable]
    public class LocationData
    {
            public int ID; //айдишник локации
            public Dictionary<string, string> Name;   //имя локации
            /// <summary>
            /// A location is finished when PlayerSteps reaches StepCount. For example, 3 of 10
            /// means 7 steps remain.
            /// </summary>
            public int PlayerSteps; //количество шагов пройденных игроком в данной локации
            public int StepCount;   //количество шагов чтобы завершить локацию
            public int StepCost;    //количество потраченных труда на данной локации
            public string BackImageName; //имя файла с изображением заднего фона локации
            public string DefenderType; //тип защитника
            public string DefenderGraphicPartName; //имя файла с графическим отрядом защитника
            public int DefenderID;
            public bool SpecialLocationItem;
            public int SpecialItemCount;
            public string SpecialItemType;   //название предмета
            public int SeekingLandID;
            /// <summary>
            /// Cards are listed by type, not by unique copy. Obtained marks each one's state.
            /// </summary>
            public List<RegionCard> Cards;  //Список доступных карт для выкупа в игровом регионе
            public bool Available; //Доступен ли данный регион для поиска
    }

    /// <summary>
    /// Дата класс для карт, доступных для выкупа в регионе
    /// </summary>
    [Serializable]
    public class RegionCard
    {
        public int TypeID;//Тип карты
        public bool Obtained;//Получена ли карта (false если да)
    }

    /// <summary>
    /// Json для поиска
    /// </summary>
    [Serializable]
    public class SearchRequestData : SimpleData
    {
        /// <summary>
        /// ID региона, в котором происходит поиск
        /// </summary>
        public int regionID;
        /// <summary>
        /// ID локации, в которой происходит поиск
        /// </summary>
        public int locationID;
    }

    /// <summary>
    /// Typed search answer. OldSearchResponse carries similar data as plain strings.
    /// </summary>
    [Serializable]
    public class SearchResponse : BaseResponse
    {
        /// <summary>
        /// Прогресс
        /// </summary>
        public LocationData Progress;
        /// <summary>
        /// Награда за прохождение локации
        /// </summary>
        public List<ResourceData> LocationRewards;
        /// <summary>
        /// Массив полученных карт
        /// </summary>
        public List<ResourceData> ObtainedCards;
        /// <summary>
        /// Карточка защитника
        /// </summary>
        public Defender Defender;
        /// <summary>
        /// Данные о боссе
        /// </summary>
        public BossData Boss;
        /// <summary>
        /// строковая информация о полученном вознаграждении
        /// </summary>
        public ResourceStringData Reward;
    }

    /// <summary>
    /// Json-дата для поиска от прошлого сервера
    /// </summary>
    [Serializable]
    public class OldSearchResponse : BaseResponseOld
    {
        /// <summary>
        /// Every value here is a string and must be parsed by whoever reads it. Reward keeps its
        /// own structured type.
        /// </summary>
        public string Progress;
        public string TotalStepsInLocation;
        public string BaseMoney;
        public string BaseExperience;
        public string Defender;
        public string Boss;
        public ResourceStringData Reward;
    }

    /// <summary>
    /// Карточка защитника у боссов
    /// </summary>
    [Serializable]
    public class Defender
    {
        /// <summary>
        /// Names the enemy that BattleRequest later sends as enemyType and enemyID.
        /// </summary>
        public int ID;
        public string Type;
        public string GraphicPartName;
    }

    /// <summary>
    /// Json-дата для получения данных о запасе
    /// </summary>
    [Serializable]
    public class ReservDataStringRequest : SimpleData
    {
        /// <summary>
        /// Sent as a string even though it is stored in prefs as an int.
        /// </summary>
        public string armyIndex;
        public ReservDataStringRequest()
        {
            // Read once, when the object is built. A missing "PlayerArmyIndex" key gives 0, so a
            // later change to the pref does not reach an existing request.
            armyIndex = PlayerPrefs.GetInt("PlayerArmyIndex").ToString();
        }
    }

    /// <summary>
    /// Json-дата с информацией о запасе происходит от текущего GameController'a
    /// </summary>
    [Serializable]
    public class ReservDataStingsResponse : BaseResponseOld
    {
        public string PlayerMaxArmiesCount { get; set; }
        public string PlayerMaxArmiesCountTotal { get; set; }
        public string PurchaseIDToBoughAdditionalArmy { get; set; }
        public List<ArmyString> Armies { get; set; }
        public List<CardDataString> Reserv { get; set; }
    }

    /// <summary>
    /// String form of an army. ArmyData holds the same shape with typed values.
    /// </summary>
    public class ArmyString
    {
        public string ArmyIndex;
        public string ArmyFatigueCost;
        public List<SquadString> Army;
    }

    /// <summary>
    /// Typed army. ID matches ArmyIndex in ArmyString, and FatigueCost matches ArmyFatigueCost.
    /// </summary>
    public class ArmyData
    {
        public int ID;
        public int FatigueCost;
        public List<SquadData> Squads;
    }

    /// <summary>
    /// Stats are looked up by name. Cards holds unique copies, not card types.
    /// </summary>
    public class SquadData
    {
        public int Number;
        public Dictionary<string, IncomingStat> Stats;
        public List<UniqueCardData> Cards;
    } 

    /// <summary>
    /// String form of a squad, including its team abilities.
    /// </summary>
    public class SquadString
    {
        public string SquadNumber;
        public string SquadAttack;
        public string SquadHealth;
        public List<CardDataString> Cards;
        public List<TeamAbilityString> TeamAbilities;
    }

    /// <summary>
    /// String counterpart of UniqueCardData. Numbers and flags arrive as text.
    /// </summary>
    public class CardDataString
    {
        public string Position;
        public string CardID;
        public string CardType;
        public string CardLevel;
        public string CardEvolution;
        public string CardPath;
        public string CardExp;
        public string CardMaxLevel;
        public string CardRequiredExp;
        public string CardAttack;
        public string CardHealth;
        public string CardRarity;
        public string CardPrice;
        public string CardLocked;
        public string CardOnMission;
    }

    /// <summary>
    /// ID tells apart two copies of the same card. TypeID is the same for every copy of that card.
    /// </summary>
    public class UniqueCardData
    {
        public int ID;  //Уникальный ID. Рандомный.
        public int TypeID;  //Тип ID карты. Одинаковый.
        public int Evolution;   //Тип карты. Эволюция
        public int Path;    //Тип карты. Путь
        public int Rarity;  //редкость карты
        public int Price;   //цена продажи карты
        public bool Locked;    //1 - боевая карта / 0 - карта с склада. Все карты, находящиеся в отрядах и защитах имеют значение 1 
        public bool OnMission;
        public Dictionary<string, IncomingStat> Stats;
        /// <summary>
        /// Slot of the card inside its squad.
        /// </summary>
        public int Position; //позиция карты в отряде
    }

    public class TeamAbilityString
    {
        public string id;
    }

    /// <summary>
    /// Json-дата для обновления данных о отряде
    /// </summary>
    [System.Serializable]
    public class UpdateSquadDataRequest : SimpleData
    {
        /// <summary>
        /// Sets the cards of one squad, given by squad number, in the army with index army.
        /// </summary>
        public int army;
        public int squad;
        public List<int> cards;
    }

    [System.Serializable]
    public class SellCardsFromStashData : SimpleData
    {
        /// <summary>
        /// Cards are sold by type and count, not by unique ID.
        /// </summary>
        public List<SpendedCards> spendedCards;
    }

    [Serializable]
    public class SpendedCards
    {
        /// <summary>
        /// cardTypeID is a TypeID. Any count copies of that type can be used.
        /// </summary>
        public int cardTypeID;
        public int count;
    }
    [Serializable]
    public class SpendedResources {
        /// <summary>
        /// Resource named by type, with a count. Used by UpgradeCardData.
        /// </summary>
        public string type;
        public int count;
    }

    [System.Serializable]
    public class MoveToReservRequest : SimpleData 
    {
        /// <summary>
        /// Moves count copies of one card type, chosen by TypeID.
        /// </summary>
        public int cardTypeID;
        public int count;
    }

    /// <summary>
    /// Json-дата для улучшения карты
    /// </summary>
    [System.Serializable]
    public class ImproveCardData : SimpleData
    {
        /// <summary>
        /// The card being improved is chosen by its unique ID. The cards it consumes are given by
        /// type and count.
        /// </summary>
        public int improvedCardID;
        public List<SpendedCards> spendedCards;
    }
    /// <summary>
    /// Json-дата для улучшения карты через добавление итемов
    /// </summary>
    [System.Serializable]
    public class UpgradeCardData : SimpleData
    {
        /// <summary>
        /// Upgrades one card, given by unique ID, by spending items instead of other cards.
        /// </summary>
        public int cardID;
        public List<SpendedResources> items;
    }

    /// <summary>
    /// Обновление статы карты
    /// </summary>
    [Serializable]
    public class ImprovementCardStats
    {
        /// <summary>
        /// Before and after values as strings, so the change can be shown. The two values in a pair
        /// are meant to be read together.
        /// </summary>
        public string levelBefore;
        public string levelAfter;
        public string expBefore;
        public string expAfter;
        public string expCostBefore;
        public string expCostAfter;
        public string healthBefore;
        public string healthAfter;
        public string attackBefore;
        public string attackAfter;
        public string abilityValueBefore;
        public string abilityValueAfter;
        public string abilityChanceBefore;
        public string abilityChanceAfter;
        public string evolutionAfter;
        public string levelMaxAfter;
        public string id;
    }
    /// <summary>
    /// Json-дата для мержа карт
    /// </summary>
    [System.Serializable]
    public class MergeCardsData : SimpleData
    {
        /// <summary>
        /// Card IDs go out as strings here, while most other requests send ints.
        /// </summary>
        public string transformCardID1; 
        public string transformCardID2;
    }

    /// <summary>
    /// Json-answer для запросов без объектных типов, но то, что она успешно выполнена все равно должно быть отображено
    /// </summary>
    [System.Serializable]
    public class UpdateSquadDataResponse : BaseResponseOld
    {
    }

    /// <summary>
    /// Json-answer для запроса на улучшения карты
    /// </summary>
    [System.Serializable]
    public class ImproveCardResponse : BaseResponseOld
    {
        /// <summary>
        /// Both Card and newCard use the before/after record.
        /// </summary>
        public ImprovementCardStats Card;
        public ImprovementCardStats newCard;
        public string ImprovementCost;
        public string PlayerGold;
    }

    /// <summary>
    /// Json-answer для запроса на улучшения карты через апгрейд отряда
    /// </summary>
    [System.Serializable]
    public class UpgradeCardResponse : BaseResponse
    {
        public UniqueCardData Card;
    }

    /// <summary>
    /// Json-answer для запросов без объектных типов, но то, что она успешно выполнена все равно должно быть отображено
    /// </summary>
    [System.Serializable]
    public class SellCardResponse : BaseResponseOld
    {
    }

    /// <summary>
    /// Json-answer для запроса на перенос карт's из запаса в резерв
    /// </summary>
    [Serializable]
    public class MoveToReaservCardResponse : BaseResponseOld
    {
        /// <summary>
        /// IDs of the cards that actually moved.
        /// </summary>
        public List<int> MovedCards;
    }

    /// <summary>
    /// Json-дата для обмена отрядов
    /// </summary>
    [Serializable]
    public class SwapSquadData : SimpleData
    {
        /// <summary>
        /// Swaps two squads, Dep and Dest, inside the single army given by armyIndex.
        /// </summary>
        public int squadNumberDep;
        public int squadNumberDest;
        public int armyIndex;
    }

    /// <summary>
    /// Json-answer для запросов без объектных типов, но то, что она успешно выполнена все равно должно быть отображено
    /// </summary>
    [System.Serializable]
    public class JustResponse : BaseResponse
    {
    }

}
