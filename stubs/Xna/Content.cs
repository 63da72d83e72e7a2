// Stand-in for XNA Framework 3.1 (content pipeline: ContentManager): loads placeholder .xnb files (PNG textures, text font metrics), caches by name, thread-safe.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
	public class ContentLoadException : Exception
	{
		public ContentLoadException(string message) : base(message) { }
		public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>Loads RootDirectory/&lt;asset&gt;.xnb as Texture2D or SpriteFont; '\' and '/' both separate folders.</summary>
	public class ContentManager : IDisposable
	{
		readonly Dictionary<string, object> loaded = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		string rootDirectory = string.Empty;

		public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, string.Empty) { }

		public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
		{
			if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");
			RootDirectory = rootDirectory;
		}

		public string RootDirectory
		{
			get { lock (loaded) return rootDirectory; }
			set { if (value == null) throw new ArgumentNullException("value"); lock (loaded) rootDirectory = value; }
		}

		public virtual T Load<T>(string assetName)
		{
			if (string.IsNullOrEmpty(assetName)) throw new ArgumentNullException("assetName");
			string key = assetName.Replace('\\', '/');
			lock (loaded)
			{
				object asset;
				if (loaded.TryGetValue(key, out asset))
				{
					Texture2D cachedTexture = asset as Texture2D;
					if (cachedTexture == null || !cachedTexture.IsDisposed)
					{
						if (!(asset is T)) throw new ContentLoadException("Error loading \"" + assetName + "\". Asset is not a " + typeof(T).Name + ".");
						return (T)asset;
					}
				}
				string root = rootDirectory;
				if (!Path.IsPathRooted(root)) root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, root);
				string path = Path.Combine(root, key + ".xnb");
				if (!File.Exists(path))
					throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.", new FileNotFoundException("File not found.", path));
				try
				{
					if (typeof(T) == typeof(Texture2D)) asset = Texture2D.FromPngFile(path);
					else if (typeof(T) == typeof(SpriteFont)) asset = SpriteFont.FromFile(path);
					else throw new ContentLoadException("Error loading \"" + assetName + "\". No reader for " + typeof(T).Name + ".");
				}
				catch (ContentLoadException) { throw; }
				catch (Exception e)
				{
					throw new ContentLoadException("Error loading \"" + assetName + "\". " + e.Message, e);
				}
				Texture2D texture = asset as Texture2D;
				if (texture != null) texture.Name = assetName;
				loaded[key] = asset;
				return (T)asset;
			}
		}

		public virtual void Unload()
		{
			lock (loaded)
			{
				foreach (object asset in loaded.Values)
				{
					IDisposable disposable = asset as IDisposable;
					if (disposable != null) disposable.Dispose();
				}
				loaded.Clear();
			}
		}

		public void Dispose() { Unload(); }
	}
}
