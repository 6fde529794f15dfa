/// <summary>
/// Item actions USE, BUY and BUY_AND_USE, implicitly valued zero to two.
/// </summary>
public enum UseItemTypes { USE, BUY, BUY_AND_USE };
