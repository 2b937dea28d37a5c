using MaterialDalronexDesign.Controls;
using System.Windows;
using System.Windows.Controls;
using Common.MessageProcessing;
using ZenreVex.Common.Messages;

namespace ZenreVex.Config
{
	public partial class ConfigAutoImportView : UserControl
	{
	}
}
