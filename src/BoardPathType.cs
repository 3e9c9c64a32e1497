/// <summary>
/// Five board path layouts valued 0 to 4; TOTAL equals 5, their count.
/// </summary>
public enum BoardPathType
{
    FIVE_BY_FIVE, 
    FIVE_BY_FIVE_EXPAND,  
    FREE_EXPAND, 
    SEVEN_BY_SEVEN, 
    SEVEN_BY_SEVEN_HOLE, 
    TOTAL
}
