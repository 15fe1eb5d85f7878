/// <summary>
/// Holds tag names as static string fields, so code can refer to them by name.
/// </summary>
public static class TagList
{
    static public string MainCamera = "MainCamera";
    static public string Respawn = "Respawn";
} // class TagList
