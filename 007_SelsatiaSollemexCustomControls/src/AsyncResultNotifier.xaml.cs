namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    ///     Interaction logic for AsyncResultNotifier.xaml
    /// </summary>
    public partial class AsyncResultNotifier
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AsyncResultNotifier" /> class.
        /// </summary>
        public AsyncResultNotifier()
        {
            // Builds the Border and ScaleTransform declared in the XAML; the names used there only
            // exist after this call.
            InitializeComponent();
        }
    }
}
