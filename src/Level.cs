using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Microsoft.Xna.Framework;

// A level chunk in GLEED2D's XML form: Level > Layers > Layer > Items > Item (TextureItem).
public sealed class Level
{
    public bool Generated;
    public List<Layer> Layers = new List<Layer>();

    /// <summary>
    /// Returns the first layer with exactly this name (case-sensitive), or null if none matches.
    /// </summary>
    public Layer getLayerByName(string name)
    {
        foreach (Layer layer in Layers)
        {
            if (layer.Name == name) return layer;
        }
        return null;
    }

    public static Level FromFile(string path)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(path);

        Level level = new Level();
        foreach (XmlElement layerNode in doc.DocumentElement.SelectNodes("Layers/Layer"))
        {
            Layer layer = new Layer();
            layer.Name = layerNode.GetAttribute("Name");

            foreach (XmlElement itemNode in layerNode.SelectNodes("Items/Item"))
            {
                string type = itemNode.GetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance");
                // Items with no xsi:type attribute are also read as texture items.
                if (type != string.Empty && type != "TextureItem") continue; // only texture items are placed

                TextureItem item = new TextureItem();
                // An item missing asset_name or a Position field throws here, and LevelPicker then
                // skips the whole file.
                item.asset_name = itemNode.SelectSingleNode("asset_name").InnerText.Trim();
                item.Position = new Vector2(ReadFloat(itemNode, "Position/X"), ReadFloat(itemNode, "Position/Y"));
                layer.Items.Add(item);
            }
            level.Layers.Add(layer);
        }
        return level;
    }

    private static float ReadFloat(XmlNode node, string xpath)
    {
        // Invariant culture, so "12.5" parses the same on every locale.
        return float.Parse(node.SelectSingleNode(xpath).InnerText, CultureInfo.InvariantCulture);
    }
}

public sealed class Layer
{
    public string Name;
    public List<TextureItem> Items = new List<TextureItem>();
}

public sealed class TextureItem
{
    public string asset_name;
    public Vector2 Position;
}
