using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// 图集管理: loads each atlas from Resources/Atlas once and gives its sprites by name.
/// </summary>
public class AtlasManager : SingletonBase<AtlasManager>
{
    private readonly Dictionary<AtlasType, SpriteAtlas> atlasDic = new Dictionary<AtlasType, SpriteAtlas>();

    public Sprite GetSprite(AtlasType atlasType, string spriteName)
    {
        if (!atlasDic.TryGetValue(atlasType, out SpriteAtlas atlas))
        {
            atlas = Resources.Load<SpriteAtlas>("Atlas/" + atlasType);
            atlasDic.Add(atlasType, atlas);
        }

        return atlas.GetSprite(spriteName);
    }
}
