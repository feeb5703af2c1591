/// <summary>
/// One reel of a spin result: its visible symbol ids, bottom to top.
/// </summary>
public class SlotColumn
{
    public int[] Rows;
    public bool ContainsScatter;

    public SlotColumn(int[] rows, bool containsScatter)
    {
        Rows = rows;
        ContainsScatter = containsScatter;
    }
}
