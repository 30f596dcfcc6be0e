using System.Collections.Generic;

public class _Regen
{
    public float time;
    public float atkup;
    public float chpup;
    public int boss;
    public int idx;
    public int totalcount;
    /// <summary>
    /// Allocated with three slots, so only indexes 0 to 2 are valid.
    /// </summary>
    public int[] rushno = new int[3];
    /// <summary>
    /// Starts empty, never null, for a new record.
    /// </summary>
    public List<int> arrays = new List<int>();
}
