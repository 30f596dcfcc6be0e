/// <summary>
/// Plain data holder: public fields only, no behavior, each field starting at its type's default.
/// </summary>
public class _Mob
{
    public int idx;
    public int movespeed;
    public int range;
    public int atk;
    public int hp;
    public int takegold;
    public int takefood;
    public int blowed;
    public int blowatk;
    public float delaytime;
    public string name;
}
