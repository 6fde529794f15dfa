/// <summary>
/// Two login modes, FAST and FULL, implicitly valued zero and one.
/// </summary>
public enum LoginType { FAST, FULL };
