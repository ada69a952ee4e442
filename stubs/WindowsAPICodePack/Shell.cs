// Small replacement for the Windows API Code Pack Shell library, which no package registry
// serves; only the members the recorder app calls. Known folders come from
// Environment.GetFolderPath, a file's duration from its AVI header, thumbnails and stock icons from
// System.Drawing's icons.
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

namespace Microsoft.WindowsAPICodePack.Shell
{
	public class KnownFolder
	{
		internal KnownFolder(string path)
		{
			Path = path;
		}

		public string Path { get; private set; }
	}

	public static class KnownFolders
	{
		public static KnownFolder Videos
		{
			get { return new KnownFolder(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos)); }
		}
	}

	public class ShellThumbnail
	{
		internal ShellThumbnail(BitmapSource bitmapSource)
		{
			BitmapSource = bitmapSource;
		}

		public BitmapSource BitmapSource { get; private set; }
	}

	public class ShellFile : IDisposable
	{
		private readonly string _path;

		private ShellFile(string path)
		{
			_path = path;
		}

		public static ShellFile FromFilePath(string path)
		{
			if (!File.Exists(path))
				throw new FileNotFoundException(path);
			return new ShellFile(path);
		}

		public ShellProperties Properties
		{
			get { return new ShellProperties(AviDuration.Read(_path)); }
		}

		/// <summary>
		/// The icon of the file's type.
		/// </summary>
		public ShellThumbnail Thumbnail
		{
			get
			{
				using (var icon = Icon.ExtractAssociatedIcon(_path))
				{
					return new ShellThumbnail(IconBitmap.From(icon));
				}
			}
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}

	public enum StockIconIdentifier
	{
		Application,
		Shield
	}

	public class StockIcon : IDisposable
	{
		public StockIcon(StockIconIdentifier identifier)
		{
			BitmapSource = IconBitmap.From(identifier == StockIconIdentifier.Shield ? SystemIcons.Shield : SystemIcons.Application);
		}

		public BitmapSource BitmapSource { get; private set; }

		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}

	internal static class IconBitmap
	{
		public static BitmapSource From(Icon icon)
		{
			var source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			source.Freeze();
			return source;
		}
	}

	/// <summary>
	/// Duration of an AVI file in 100 ns units: microseconds per frame times the frame count, from
	/// the main header (avih), or from the OpenDML header (dmlh) of files past 1 GB.
	/// </summary>
	public static class AviDuration
	{
		public static ulong? Read(string path)
		{
			using (var reader = new BinaryReader(File.OpenRead(path), Encoding.ASCII))
			{
				if (reader.BaseStream.Length < 12 || FourCC(reader) != "RIFF")
					return null;
				reader.ReadUInt32();
				if (FourCC(reader) != "AVI ")
					return null;
				uint microSecPerFrame = 0, frames = 0;
				long end = reader.BaseStream.Length;
				while (reader.BaseStream.Position + 8 <= end)
				{
					var id = FourCC(reader);
					var size = reader.ReadUInt32();
					var next = reader.BaseStream.Position + size + (size & 1);
					if (id == "LIST")
					{
						var type = FourCC(reader);
						// hdrl and its odml list are entered; movi and the rest are skipped.
						if (type == "hdrl" || type == "odml")
						{
							end = Math.Min(end, next);
							continue;
						}
					}
					else if (id == "avih")
					{
						microSecPerFrame = reader.ReadUInt32();
						reader.ReadBytes(12);
						frames = reader.ReadUInt32();
					}
					else if (id == "dmlh")
					{
						frames = reader.ReadUInt32();
					}
					reader.BaseStream.Position = next;
				}
				if (microSecPerFrame == 0)
					return null;
				return (ulong)microSecPerFrame * frames * 10UL;
			}
		}

		private static string FourCC(BinaryReader reader)
		{
			return new string(reader.ReadChars(4));
		}
	}
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
	public class ShellProperty<T>
	{
		internal ShellProperty(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }
	}

	public class ShellProperties
	{
		internal ShellProperties(ulong? duration)
		{
			System = new ShellSystemProperties(duration);
		}

		public ShellSystemProperties System { get; private set; }
	}

	public class ShellSystemProperties
	{
		internal ShellSystemProperties(ulong? duration)
		{
			Media = new ShellMediaProperties(duration);
		}

		public ShellMediaProperties Media { get; private set; }
	}

	public class ShellMediaProperties
	{
		internal ShellMediaProperties(ulong? duration)
		{
			Duration = new ShellProperty<ulong?>(duration);
		}

		/// <summary>
		/// In 100 ns units; null when the file is no AVI file.
		/// </summary>
		public ShellProperty<ulong?> Duration { get; private set; }
	}
}
