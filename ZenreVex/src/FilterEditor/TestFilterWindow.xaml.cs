/*
 * Window that only loads the layout declared in its XAML markup.
 */
using MaterialDalronexDesign;

namespace ZenreVex.FilterEditor {
	public partial class TestFilterWindow : MaterialWindow {
		public TestFilterWindow() {
			InitializeComponent();
		}
	}
}
