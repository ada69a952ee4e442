/*
 * Shows modal OK and Yes/No message windows whose text is built from a format string and optional
 * arguments. The confirm methods return true only when the dialog result is true.
 */
using System.Windows;

namespace DravoNia.Recording.Applications
{
	public static class MessageWindow
	{
		public static void Show(Window owner, string format, params object[] args)
		{
			// The text is formatted only when arguments are given, so a message such as "{0} left"
			// with no arguments is shown as written instead of throwing.
			var message = args != null && args.Length > 0 ? string.Format(format, args) : format;

			var messageWindow = new OKMessageWindow
			{
				Owner = owner,
				Message = message
			};
			// ShowDialog blocks until the window closes; a null owner shows it without a parent
			// window.
			messageWindow.ShowDialog();
		}

		public static void Show(string format, params object[] args)
		{
			Show(null, format, args);
		}

		public static bool Confirm(Window owner, string format, params object[] args)
		{
			var message = args != null && args.Length > 0 ? string.Format(format, args) : format;

			var messageWindow = new YesNoMessageWindow
			{
				Owner = owner,
				Message = message
			};
			var showResult = messageWindow.ShowDialog();
			// A dialog closed without a choice returns null, which is treated as No.
			return showResult.HasValue ? showResult.Value : false;
		}

		/// <summary>
		/// Unlike Confirm, the arguments come as a plain array so the item list can follow them;
		/// the items are handed to the window for display.
		/// </summary>
		public static bool ConfirmAboutItems(Window owner, string format, object[] args, string[] items)
		{
			var message = args != null && args.Length > 0 ? string.Format(format, args) : format;

			var messageWindow = new YesNoMessageWindow
			{
				Owner = owner,
				Message = message,
				Items = items
			};
			var showResult = messageWindow.ShowDialog();
			return showResult.HasValue ? showResult.Value : false;
		}

		/// <summary>
		/// Same as Confirm with no owner window.
		/// </summary>
		public static bool Query(string format, params object[] args)
		{
			return Confirm(null, format, args);
		}
	}
}
