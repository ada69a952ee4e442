using System;

namespace DravoNia.WpfUtils
{
	/// <summary>
	/// Display title of an enum field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class EnumTitleAttribute : Attribute
	{
		public EnumTitleAttribute(string title)
		{
			Title = title;
		}

		public string Title { get; private set; }
	}
}
