/// <summary>
/// Atlases, each loaded from Resources/Atlas under its own name.
/// </summary>
public enum AtlasType
{
    UIAtlas,
}
