using MaterialDalronexDesign;

namespace ZenreVex.FilterEditor {
	public partial class TestFilterWindow : MaterialWindow {

	}
}
