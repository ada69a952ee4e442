using System;
using System.Globalization;
using DravoNia.Recording.Facades;

namespace DravoNia.Recording.Applications
{
	/// <summary>
	/// Arguments of the elevated relaunch: the target window, the window position and the recorder
	/// mode, as "/hwnd:N /left:X /top:Y /mode:M". A start without them, or with any of them missing
	/// or malformed, is a plain start (IsNothing).
	/// </summary>
	public class CommandLineArgs
	{
		/// <summary>
		/// Every other property keeps its default, so the handle is zero and RecorderMode is the
		/// enum's default value. Read them only when IsNothing is false.
		/// </summary>
		private CommandLineArgs()
		{
			IsNothing = true;
		}

		public CommandLineArgs(IntPtr windowHandle, double windowStartupLeft, double windowStartupTop, RecorderMode recorderMode)
		{
			WindowHandle = windowHandle;
			WindowStartupLeft = windowStartupLeft;
			WindowStartupTop = windowStartupTop;
			RecorderMode = recorderMode;
		}

		public bool IsNothing { get; private set; }
		public IntPtr WindowHandle { get; private set; }
		public double WindowStartupLeft { get; private set; }
		public double WindowStartupTop { get; private set; }
		public RecorderMode RecorderMode { get; private set; }

		public static CommandLineArgs Parse(string[] args)
		{
			string hwnd = null, left = null, top = null, mode = null;
			// Keys match case-insensitively, unknown keys are skipped, and a repeated key keeps
			// its last value. Only the first colon splits, so "/mode:a:b" gives the value "a:b".
			foreach (var arg in args)
			{
				var colon = arg.IndexOf(':');
				if (!arg.StartsWith("/") || colon < 0)
					continue;
				var value = arg.Substring(colon + 1);
				switch (arg.Substring(1, colon - 1).ToLowerInvariant())
				{
					case "hwnd": hwnd = value; break;
					case "left": left = value; break;
					case "top": top = value; break;
					case "mode": mode = value; break;
				}
			}

			long handle;
			double x, y;
			RecorderMode recorderMode;
			// A missing key leaves its string null, and that TryParse fails. The mode may be a
			// member name or a number, but an undefined number such as "99" is rejected.
			if (long.TryParse(hwnd, NumberStyles.Integer, CultureInfo.InvariantCulture, out handle) &&
				double.TryParse(left, NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
				double.TryParse(top, NumberStyles.Float, CultureInfo.InvariantCulture, out y) &&
				Enum.TryParse(mode, out recorderMode) && Enum.IsDefined(typeof(RecorderMode), recorderMode))
			{
				return new CommandLineArgs(new IntPtr(handle), x, y, recorderMode);
			}
			return new CommandLineArgs();
		}

		public override string ToString()
		{
			// Invariant culture and the "R" format let Parse read back the same doubles.
			return string.Format(CultureInfo.InvariantCulture, "/hwnd:{0} /left:{1:R} /top:{2:R} /mode:{3}",
				WindowHandle.ToInt64(), WindowStartupLeft, WindowStartupTop, RecorderMode);
		}
	}
}
