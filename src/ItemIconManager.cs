/*
 * Looks up an icon row in a TableManager icon table, loads that row's atlas prefab through
 * ResourceManager and points a UISprite at the named sprite in it. The public methods differ only
 * in the table used and whether they wait: the IEnumerator versions yield on the load through
 * SetIconAsync, while SetCharIcon starts it as a coroutine on the sprite and returns at once. A
 * missing row, an inactive sprite or a failed load leaves the sprite name empty.
 */
using System.Collections;
using UnityEngine;

public class ItemIconManager
{
    public static IEnumerator SetItemIconAsync(UISprite sprite, int iconIndex, bool isMakePixelPerfect = true)
    {
        item_iconRow InfoTableItem = Singleton<TableManager>.Instance.item_iconList.GetRow(iconIndex);

        if (InfoTableItem != null)
        {
            yield return SetIconAsync(sprite, InfoTableItem.atlas_name, InfoTableItem.icon_name, isMakePixelPerfect);
        }
        else
        {
            sprite.spriteName = string.Empty;
        }
    }

    public static IEnumerator SetEtcItemIconAsync(UISprite sprite, string iconname, bool isMakePixelPerfect = true)
    {
        // Row 1 supplies only the atlas; the sprite name comes from the caller, so every such icon
        // must live in that row's atlas.
        item_iconRow InfoTableItem = Singleton<TableManager>.Instance.item_iconList.GetRow(1);

        if (InfoTableItem != null)
        {
            yield return SetIconAsync(sprite, InfoTableItem.atlas_name, iconname, isMakePixelPerfect);
        }
        else
        {
            sprite.spriteName = string.Empty;
        }
    }

    public static void SetCharIcon(UISprite sprite, int iconIndex, bool isMakePixelPerfect = true)
    {
        unit_iconRow InfoTableItem = Singleton<TableManager>.Instance.unit_iconList.GetRow(iconIndex);
        if (InfoTableItem != null)
        {
            SetIcon(sprite, InfoTableItem.atlas_name, InfoTableItem.icon_name, isMakePixelPerfect);
        }
        else
        {
            sprite.spriteName = string.Empty;
        }
    }

    public static IEnumerator SetCharIconAsync(UISprite sprite, int iconIndex, bool isMakePixelPerfect = true)
    {
        unit_iconRow InfoTableItem = Singleton<TableManager>.Instance.unit_iconList.GetRow(iconIndex);
        if (InfoTableItem != null)
        {
            yield return SetIconAsync(sprite, InfoTableItem.atlas_name, InfoTableItem.icon_name, isMakePixelPerfect);
        }
        else
        {
            sprite.spriteName = string.Empty;
        }
    }

    public static IEnumerator SetEquipmentIconAsync(UISprite sprite, int iconIndex, bool isMakePixelPerfect = true)
    {
        equipment_iconRow InfoTableItem = Singleton<TableManager>.Instance.equipment_iconList.GetRow(iconIndex);

        if (InfoTableItem != null)
        {
            yield return SetIconAsync(sprite, InfoTableItem.atlas_name, InfoTableItem.icon_name, isMakePixelPerfect);
        }
        else
        {
            sprite.spriteName = string.Empty;
        }
    }

    static void SetIcon(UISprite sprite, string atlasName, string iconName, bool isMakePixelPerfect = true)
    {
        sprite.gameObject.SetActive(true);
        // Clearing the name first keeps the old icon from showing while the new atlas loads.
        sprite.spriteName = string.Empty;

        // StartCoroutine needs an active and enabled component; if a parent object is inactive,
        // the sprite stays blank despite SetActive(true) above and no load starts.
        if (sprite.isActiveAndEnabled)
        {
            // An atlas_name of "Weapon" loads "Icon/Weapon/Atlas.prefab". The coroutine runs on
            // the sprite, so it stops if the sprite's object is disabled before the load ends.
            sprite.StartCoroutine(
                MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<GameObject>("Icon/" + atlasName + "/Atlas.prefab", x =>
                {
                    if (x != null)
                    {
                        sprite.atlas = x.GetComponent<UIAtlas>();
                        sprite.spriteName = iconName;
                        // MakePixelPerfect resizes the sprite to the icon's own pixel size; pass
                        // false to keep the layout's size.
                        if(isMakePixelPerfect == true)
                        {
                            sprite.MakePixelPerfect();
                        }
                    }
                })
            );
        }
    }

    static IEnumerator SetIconAsync(UISprite sprite, string atlasName, string iconName, bool isMakePixelPerfect = true)
    {
        sprite.gameObject.SetActive(true);
        sprite.spriteName = string.Empty;

        if (sprite.isActiveAndEnabled)
        {
            // Unlike SetIcon, this waits for the load, so a caller yielding on it resumes with the
            // sprite already set.
            yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<GameObject>("Icon/" + atlasName + "/Atlas.prefab", x =>
            {
                if (x != null)
                {
                    sprite.atlas = x.GetComponent<UIAtlas>();
                    sprite.spriteName = iconName;
                    if (isMakePixelPerfect == true)
                    {
                        sprite.MakePixelPerfect();
                    }
                }
            });
        }
    }
}
