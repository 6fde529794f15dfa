/*
 * Extends the base server response with one settable BattleData property.
 */
namespace CCGKit
{
  public class BatlleDefenderResponse : BaseResponse
  {
    public BattleData BattleData { get; set; }
  }
}
