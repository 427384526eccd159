/*
 * Serves sprites by name from one SpriteAtlas and answers late-binding atlas requests by loading
 * an atlas from Resources by its tag. The sprite array is filled lazily from the atlas on first
 * access, and Awake clears and rebuilds it. ToSprite cleans a name with GameConveter.ClearName and
 * then matches it without regard to case.
 */
using GALMEZA.Patterns;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;

public class SpriteManager : SingletonMono<SpriteManager>
{
    [SerializeField]
    private Sprite[] _sprites;
    [SerializeField]
    private SpriteAtlas _atlas;

    public override void Awake()
    {
        base.Awake();
        Initialize();
    }

    private void OnEnable()
    {
        SpriteAtlasManager.atlasRequested += RequestAtlas;
    }

    private void OnDisable()
    {
        SpriteAtlasManager.atlasRequested -= RequestAtlas;
    }

    private void RequestAtlas(string tag, System.Action<SpriteAtlas> callback)
    {
        // Whatever Resources.Load returns for the tag is passed on, so the tag must match an atlas
        // path under a Resources folder.
        callback(Resources.Load<SpriteAtlas>(tag));
    }

    [ContextMenu("Init")]
    private void Initialize()
    {
        _sprites = null;
        // Reading Sprites forces the lazy fill now rather than on the first lookup.
        var n = Sprites.Length;
    }

    private Sprite[] Sprites
    {
        get 
        {
            if(_sprites == null)
            {
                _sprites = new Sprite[_atlas.spriteCount];
                _atlas.GetSprites(_sprites);

                for (int i = 0; i < _sprites.Length; i++)
                {
                    // Sprites copied from an atlas carry a "(Clone)" suffix, so everything from
                    // the first '(' is cut, turning "Axe(Clone)" into "Axe".
                    _sprites[i].name = _sprites[i].name.Split('(')[0];
                }
            }
            return _sprites;
        }
    }

    public Sprite ToSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            Debug.LogWarning("[SpriteManager]::ToSprite::No Sprite " + name);
            return null;
        }

        name = GameConveter.ClearName(name);

        // Null entries are skipped, case is ignored under the current culture, and the first match
        // wins.
        Sprite sprite = Sprites.FirstOrDefault(x => x != null && string.Equals(x.name, name, System.StringComparison.CurrentCultureIgnoreCase));

        if (sprite == null)
        {
            Debug.LogWarning("[SpriteManager]::ToSprite::No Sprite " + name);
        }

        return sprite;
    }
}
