using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using Doodle_Jump_PC.Properties;

// Bootstrap.Levels: holds the level chunks read at start and hands them out one by one as a game climbs.
public sealed class LevelPicker
{
    private readonly List<Level> easy = new List<Level>();    // EasyLevelsPath: the first chunks of a game
    private readonly List<Level> medium = new List<Level>();  // MediumLevelsPath
    private readonly List<Level> hard = new List<Level>();    // HardLevelsPath
    private readonly List<Level> custom = new List<Level>();  // CustomLevelsPath: the player's own chunks
    private readonly object sync = new object();
    /// <summary>
    /// Random is not thread-safe; it is used only while sync is held.
    /// </summary>
    private readonly Random rng = new Random();
    private int served;
    private Level last;

    // useCustomMaps: 0 = the game's chunks, 1 = the game's and the player's, 2 = the player's only.
    public void LoadLevels(string easyPath, string mediumPath, string customPath, string hardPath, ContentManager content)
    {
        // The lists are only ever appended to, so loading twice holds each chunk twice.
        lock (sync)
        {
            CustomMapMode mode = (CustomMapMode)Settings.Default.useCustomMaps;
            if (mode != CustomMapMode.CustomLevelsOnly)
            {
                LoadFolder(easyPath, easy);
                LoadFolder(mediumPath, medium);
                LoadFolder(hardPath, hard);
            }
            if (mode != CustomMapMode.GameLevels)
            {
                LoadFolder(customPath, custom);
            }
        }
    }

    // a new game starts from its first chunk again
    public void Reset()
    {
        lock (sync)
        {
            served = 0;
            last = null;
        }
    }

    // the next chunk: an easy one first, then harder ones as the game goes on
    public Level NextLevel()
    {
        lock (sync)
        {
            List<Level> pool = new List<Level>(custom);
            // served counts the chunks handed out since Reset. The first chunk comes from easy
            // only, the 2nd to 6th from easy and medium, and later ones from medium and hard.
            // Custom chunks are in every pool.
            if (served == 0)
            {
                pool.AddRange(easy);
            }
            else if (served < 6)
            {
                pool.AddRange(easy);
                pool.AddRange(medium);
            }
            else
            {
                pool.AddRange(medium);
                pool.AddRange(hard);
            }
            // If the lists for this stage are empty, every game chunk is allowed. A chunk is
            // generated only when nothing was loaded at all.
            if (pool.Count == 0)
            {
                pool.AddRange(easy);
                pool.AddRange(medium);
                pool.AddRange(hard);
            }
            // The count advances even when the chunk is generated.
            served++;

            if (pool.Count == 0)
            {
                return Generate();
            }
            // The previous chunk is dropped whenever another is available, so a chunk repeats back
            // to back only when it is the sole choice.
            if (pool.Count > 1)
            {
                pool.Remove(last);
            }
            last = pool[rng.Next(pool.Count)];
            return last;
        }
    }

    private static void LoadFolder(string folder, List<Level> levels)
    {
        if (!Directory.Exists(folder)) return;

        string[] files = Directory.GetFiles(folder, "*.xml");
        // The ordinal sort keeps the load order the same on every file system.
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string file in files)
        {
            try
            {
                levels.Add(Level.FromFile(file));
            }
            catch (Exception e)
            {
                Logger.GetInstance().WriteLine("Level " + file + " skipped: " + e.Message);
            }
        }
    }

    // with no chunk files at all, a plain ladder of normal platforms keeps the game playable
    private Level Generate()
    {
        Layer platforms = new Layer();
        platforms.Name = StringTable.Get(351359901);
        for (int i = 1; i <= 6; i++)
        {
            TextureItem item = new TextureItem();
            item.asset_name = i == 2 ? "normal_break.png" : "normal.png"; // the doodle starts on the first one
            // x runs from 30 to 259; y is -80, -160 … -480, one platform every 80 pixels upwards.
            item.Position = new Vector2(rng.Next(30, 260), -80f * i);
            platforms.Items.Add(item);
        }

        Level level = new Level();
        level.Generated = true;
        level.Layers.Add(platforms);
        return level;
    }
}
