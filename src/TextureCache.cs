// Texture cache shared by the platforms (key: theme texture path + frame name); the spawn thread and the game thread both use it.
using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Every access locks the shared dictionary, so readers never see it mid-change.
/// </summary>
public static class TextureCache
{
    static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();


    // 取出缓存的贴图，没有则返回 null。
    public static Texture2D Get(string key)
    {
        lock (textures)
        {
            Texture2D texture;
            return textures.TryGetValue(key, out texture) ? texture : null;
        }
    }


    // 移除缓存的贴图。
    public static void Remove(string key)
    {
        lock (textures)
        {
            textures.Remove(key);
        }
    }


    // 加入缓存的贴图。
    public static void Add(string key, Texture2D texture)
    {
        lock (textures)
        {
            // Assigning through the indexer replaces a texture already stored under the key
            // instead of throwing.
            textures[key] = texture;
        }
    }
}
