/*
 * Swaps sprites of Image and SpriteRenderer components under this object for language-specific
 * ones at startup. Awake switches the directory and runs the replacement only when a Resources
 * folder for the current language has assets. Each sprite is looked up by its texture name, which
 * picks an atlas under that directory, and then by its own name. Loaded atlases are cached per
 * texture name.
 */
using System.Collections.Generic;
using System.IO;
using WelleVo.MatchEngine.Libs.DataStore;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class AtlasManager : MonoBehaviour
{
    #region Member Variables
    /// <summary>
    /// Keyed by texture name; holds everything Resources.LoadAll returned for that atlas path,
    /// including empty arrays.
    /// </summary>
    private Dictionary<string, Object[]> m_pAtlasDic;
    private string _atlasDir = "Atlas";//图集目录
    #endregion
    #region unity event functions
 
    void Awake()
    {

        string language = (string)DataStore.Services.GetDataService().GetValue(DataStoreKey.Language);
        string localAtlasDir = string.Format("Atlas_{0}", language);
        // For language "en" this checks Resources/Atlas_en; if it holds nothing, _atlasDir stays
        // "Atlas" and no sprite is replaced.
        if (Resources.LoadAll(localAtlasDir).Length == 0)
        {
            //Atlas_en、Atlas_zh、Atlas_zh_TW
            //在Resource文件夹，定义需要替换的图集
            return;
        }
        _atlasDir = localAtlasDir;
        ReplaceLocalImgs();
    }




    #endregion



    void ReplaceLocalImgs()
    {
        initData();
        // Only components on objects active at this moment are collected, including any on this
        // object itself.
        Image[] images = transform.GetComponentsInChildren<Image>();
        SpriteRenderer[] sprites = transform.GetComponentsInChildren<SpriteRenderer>();
        foreach (var t in images)
        {
            if (t.sprite == null)
                continue;
            Sprite localSprite = GetLocalTexture(t.sprite.texture.name, t.sprite.name);
            if (localSprite != null)
            {
                t.sprite = localSprite;
            }

        }
        foreach (var t in sprites)
        {
            if (t.sprite == null)
                continue;
            Sprite localSprite = GetLocalTexture(t.sprite.texture.name, t.sprite.name);
            if (localSprite != null)
            {
                t.sprite = localSprite;
            }

        }
    }

    Sprite GetLocalTexture(string ttName, string spriteName)
    {
        return FindSpriteFormBuffer(ttName, spriteName);
    }
    #region Member Funs

    private void initData()
    {
        m_pAtlasDic = new Dictionary<string, Object[]>();

    }

    private void LoadSpriteToCache(string ttName)
    {
        if (!m_pAtlasDic.ContainsKey(ttName))
        {
            // Stored even when nothing loads, so a missing atlas is not requested again during
            // this pass.
            m_pAtlasDic[ttName] = Resources.LoadAll(string.Format("{0}/{1}", _atlasDir, ttName));
        }
    }

    private Sprite FindSpriteFormBuffer(string _spriteAtlasPath, string _spriteName)
    {
        LoadSpriteToCache(_spriteAtlasPath);
        if (m_pAtlasDic.ContainsKey(_spriteAtlasPath))
        {
            var atlas = m_pAtlasDic[_spriteAtlasPath];
            return SpriteFormAtlas(atlas, _spriteName);
        }
        return null;
    }

    private Sprite SpriteFormAtlas(Object[] _atlas, string _spriteName)
    {
        int count = _atlas.Length;
        for (int i = 0; i < count; i++)
        {
            // The exact type match skips the Texture2D that LoadAll also returns alongside the
            // sprites sliced from it.
            if (_atlas[i].GetType() == typeof (Sprite))
            {
                if (_atlas[i].name == _spriteName)
                    return (Sprite)_atlas[i];
            }
        }
        Debug.LogWarning("图片名:" + _spriteName + ";在图集中找不到");
        return null;
    }

   #endregion

    void Start ()
    {
	
	}
	

	void Update ()
    {
	
	}
}
