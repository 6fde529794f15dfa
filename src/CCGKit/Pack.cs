using System;

namespace CCGKit
{
    /// <summary>
    /// One summon pack of the recruitment list ("RecrtuitmentTypes"). The game keeps such packs in
    /// Player.SummonPacks but reads none of their fields.
    /// </summary>
    [Serializable]
    public class Pack
    {
    }
}
