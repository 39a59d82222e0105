/// <summary>
/// What a LoadProgressBar report is about; Lua passes the same values as ints.
/// </summary>
public enum LoadingType
{
    Null = 0,
    Scence = 1,
    Resource = 2,
}
