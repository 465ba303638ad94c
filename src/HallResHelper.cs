using UnityEngine;

/// <summary>
/// Loads the hall's text resources from the local Resources folder.
/// </summary>
public static class HallResHelper
{
    public static TextAsset LoadTexgAsset(string path)
    {
        return Resources.Load(path) as TextAsset;
    }
}
