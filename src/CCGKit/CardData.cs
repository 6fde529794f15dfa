/*
 * Card record whose numeric-looking values are all strings. CardID defaults to "0" and Level to
 * "1". Name, description and graphic part name start empty, and the rest start null.
 */
namespace CCGKit
{
    public class CardData
    {
        public string CardID { get; set; } = "0";
        public string name { get; set; } = "";
        public string Description { get; set; } = "";
        public string Level { get; set; } = "1";
        public string GraphicPartName { get; set; } = "";

        public string Evolution;
        public string CardPath;
        public string CardType { get; set; }
        public string FatigueCost { get; set; }
        public string Health { get; set; }
        public string Attack { get; set; }
        public string Exp { get; set; }
    }
}
