using System;
using System.Windows;
using System.Windows.Markup;
using MaterialDalronexDesign;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace ZenreVex
{
  public class BetaSerialWindow : MaterialWindow, IComponentConnector
  {
    private bool _contentLoaded;

    public BetaSerialWindow() => this.InitializeComponent();

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [DebuggerNonUserCode]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      Application.LoadComponent((object) this, new Uri("/ZenreVex;component/loading/closedbeta/betaserialwindow.xaml", UriKind.Relative));
    }

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [DebuggerNonUserCode]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
      this._contentLoaded = true;
    }
  }
}
