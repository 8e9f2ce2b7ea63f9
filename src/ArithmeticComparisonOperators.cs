//operators used to compare two numeric values
public enum ArithmeticComparisonOperators
{
    /// <summary>
    /// Explicit numbers keep each member's value fixed if members are reordered.
    /// </summary>
    LessThan = 0,
    Equal = 1,
    GreaterThan = 2
}
