namespace CCGKit
{
    /// <summary>
    /// Only HEALTH and ATTACK are enumerated; other stats use string names.
    /// </summary>
    public enum StatType
    {
        HEALTH,
        ATTACK
    }
}

namespace CCGKit
{
    public class StatData
    {
        public string name;
        public int basevalue;
        public int minValue;
        public int maxValue;
        public int effectivValue;
        public StatType type;
    }
}
