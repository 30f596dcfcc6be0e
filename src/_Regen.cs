/*
 * Plain data holder with public fields; only rushno and arrays start non-empty.
 */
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
    /// Starts as three zeros; the field can still be reassigned.
    /// </summary>
    public int[] rushno = new int[3];
    public List<int> arrays = new List<int>();
}
