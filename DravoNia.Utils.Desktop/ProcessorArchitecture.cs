namespace DravoNia.Utils.Desktop
{
	/// <summary>
	/// Bitness of a process; Any stands for a process whose bitness could not be read, so either
	/// may serve it.
	/// </summary>
	public enum ProcessorArchitecture
	{
		Unknown,
		Any,
		X86,
		X64
	}
}
