/*
 * Hyperlink that, on click, opens UrlRu when the configured language is Languages.Русский and
 * UrlEn for any other language, starting it with Process.Start.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using ZenreVex.Config;

namespace ZenreVex.Common
{
  public class LocalizedHyperLinkControl : Hyperlink
  {
    public static readonly DependencyProperty UrlRuProperty;
    public static readonly DependencyProperty UrlEnProperty;

    public string UrlRu
    {
      get { return(string)GetValue(UrlRuProperty); }
      set { SetValue(UrlRuProperty, value); }
    }

    public string UrlEn
    {
      get { return(string)GetValue(UrlEnProperty); }
      set { SetValue(UrlEnProperty, value); }
    }

    /// <summary>
    /// Both URLs are registered as dependency properties so they can be bound or styled in XAML;
    /// each defaults to null.
    /// </summary>
    static LocalizedHyperLinkControl()
    {
      UrlRuProperty = DependencyProperty.Register("UrlRu", typeof(string), typeof(LocalizedHyperLinkControl), new PropertyMetadata(null));
      UrlEnProperty = DependencyProperty.Register("UrlEn", typeof(string), typeof(LocalizedHyperLinkControl), new PropertyMetadata(null));
    }

    protected override void OnClick()
    {
      string url;
      if(ConfigLanguage.I.Language == Languages.Русский)
        url = UrlRu;
      else
        url = UrlEn;
      // If the current language's URL is unset, the click does nothing; the other language's URL
      // is not used as a fallback.
      if(url == null)
        return;
      Process.Start(url);
    }
  }
}
