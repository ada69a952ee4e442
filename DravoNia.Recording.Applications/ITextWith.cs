/*
 * Declares a contract for an object whose Text string can be read and written.
 */
namespace DravoNia.Recording.Applications
{
	public interface ITextWith
	{
		string Text { get; set; }
	}
}
