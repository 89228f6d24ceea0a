// Stands in for 2D Toolkit's sprite and sprite collection: SetSprite records the collection and sprite name.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dBaseSprite : MonoBehaviour
{
    internal tk2dSpriteCollectionData mCollection;
    internal string mSpriteName;

    public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        mCollection = newCollection;
        mSpriteName = spriteName;
    }
}

public class tk2dSprite : tk2dBaseSprite { }
