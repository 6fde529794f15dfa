/*
 * Plain record for one stat: its name, base value, bounds, effective value and type.
 */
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
