/*
 * Typed card-stack record that RuntimeResource turns into Amount, Price and GiveLevel stats.
 */
namespace CCGKit
{
    public class StashCard
    {
        public IncomingStat Amount;

        public int GiveLevel;

        public int Price;
        public int TypeID { get; set; }
    }
}
