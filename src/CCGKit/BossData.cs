using System;
using System.Collections.Generic;


namespace CCGKit
{
    /// <summary>
    /// Json data анализируемые для Location
    /// </summary>
    [Serializable]
    public class RegionsStringsData
    {
    }
    /// <summary>
    /// Server answer listing every region. Each element is a RegionData, and the fields shared by
    /// all answers come from BaseResponse.
    /// </summary>
    [Serializable]
    public class ShowRegionsResponse: BaseResponse
    {
        /// <summary>
        /// Список локаций
        /// </summary>
        public List<RegionData> Regions;
    }

    /// <summary>
    /// Region record in which every field is a string, Available and EventEndTimeLeft included, so
    /// the reader has to parse them.
    /// </summary>
    [Serializable]
    public class StringRegion
    {
        /// <summary>
        /// идентификатор локации
        /// </summary>
        public string ID;
        /// <summary>
        /// название локации
        /// </summary>
        public string Name;
        /// <summary>
        /// описание локации
        /// </summary>
        public string Description;
        /// <summary>
        /// время для эвента
        /// </summary>
        public string EventEndTimeLeft;
        /// <summary>
        /// Доступна ли локация
        /// </summary>
        public string Available;
    }

}
