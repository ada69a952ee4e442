using System;

namespace DravoNia.Utils.Interop
{
	/// <summary>
	/// Width and height in pixels; Serializable because it crosses the pipe inside RecordSettings.
	/// </summary>
	[Serializable]
	public struct Int32Size
	{
		public static readonly Int32Size Empty = new Int32Size(0, 0);

		private readonly int _width;
		private readonly int _height;

		public Int32Size(int width, int height)
		{
			_width = width;
			_height = height;
		}

		public int Width
		{
			get { return _width; }
		}

		public int Height
		{
			get { return _height; }
		}
	}
}
