/*
 * Response carrying a stash card list and an improvement-cost modifier string.
 */
using CCGKit;
using System.Collections.Generic;


public class StashResponse : BaseResponse
{
    public string ImprovementCardCostModifier { get; set; }
    public List<StashCardString> Stash { get; set; }
}
