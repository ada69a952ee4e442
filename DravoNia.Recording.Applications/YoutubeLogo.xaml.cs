namespace DravoNia.Recording.Applications
{
	/// <summary>
	/// YoutubeLogo.xaml の相互作用ロジック
	/// </summary>
	public partial class YoutubeLogo
	{
		/// <summary>
		/// The whole logo is drawn in XAML; the Viewbox scales it to the control's size.
		/// </summary>
		public YoutubeLogo()
		{
			InitializeComponent();
		}
	}
}
