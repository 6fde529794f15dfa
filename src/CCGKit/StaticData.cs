/*
 * Empty base type for the card, level, resource and team ability containers.
 */
namespace CCGKit
{
    public class StaticData
    {
    }
}
