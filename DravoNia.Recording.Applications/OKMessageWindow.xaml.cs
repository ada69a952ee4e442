namespace DravoNia.Recording.Applications
{
    /// <summary>
    /// OKMessageWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class OKMessageWindow
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OKMessageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message
        {
            set { TextBlockMessage.Text = value; }
            get { return TextBlockMessage.Text; }
        }

        /// <summary>
        /// OKボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The caller's ShowDialog returns true. This window has to be shown with ShowDialog,
            // because setting DialogResult otherwise throws.
            DialogResult = (bool?) true;
            Close();
        }
    }
}
