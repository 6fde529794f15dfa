/*
 * String form of a card stack; RuntimeResource parses each field and reads a null GiveLevel as 0.
 */
namespace CCGKit
{
    public class StashCardString
    {
        public string Cardtype { get; set; }

        public string Count;

        public string GiveLevel;

        public string CardPrice;
    }
}
