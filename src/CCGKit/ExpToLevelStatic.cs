/*
 * StaticData container that wraps a single ExpToLevel value.
 */
namespace CCGKit
{
    public class ExpToLevelStatic : StaticData {
        public ExpToLevel _expToLevel { get; set; }
    }
}
