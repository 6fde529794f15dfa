using System;
using System.Collections.Generic;

namespace CCGKit
{
    /// <summary>
    /// Describes one recruitment tool. Rarity of the cards it gives lies between MinStars and
    /// MaxStars. Here EventEndTimeLeft is a long, while StringRegion keeps it as a string.
    /// </summary>
    [Serializable]
    public class SummonData
    {
        // ID инструмента для крафта
        public int ID;
        // Тип инструмента
        public string RecruitmentType;
        // Имя инструмента
        public string Name;
        // время доступности для эвентового инструмента
        public long EventEndTimeLeft;
        // Количество карт выдаваемое за одно использование инструмента
        public int CardCount;
        // Описание инструмента для магазина
        public string Description;
        // Описание инструмента для вкладки рекрутинга
        public string BigDescription;
        // Минимальная редкость карты
        public int MinStars;
        // Максимальная редкость карты
        public int MaxStars;
        // Изображение требуемого предмета
        public string SaveDir;
        // Путь к изображению на сервере
        public string ImageUrl;
        // Список типов карт из которых может получиться награда
        public List<ResourceStringData> Cards;
        // Список предметов эвентовой валюты (шоколадки яиц и тд)
        public List<ResourceData> Prices;
    }
}
