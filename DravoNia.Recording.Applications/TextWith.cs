/*
 * Pairs a display string with a typed value, and both can be changed later.
 */
namespace DravoNia.Recording.Applications
{
	public class TextWith<T> : ITextWith
	{
		public TextWith(string text, T data)
		{
			Text = text;
			Data = data;
		}

		public string Text { get; set; }

		public T Data { get; set; }
	}
}
