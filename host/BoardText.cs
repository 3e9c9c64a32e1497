/// <summary>The board in play as text (written by the board work: issue 6).</summary>
public static class BoardText
{
    public static string Render()
    {
        return "";
    }
}
