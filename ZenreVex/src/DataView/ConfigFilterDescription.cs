/*
 * Holds the layout settings for filter descriptions: an indent string, line spacing and height,
 * and a set of fonts. One lazily loaded instance is shared through I. Two static properties expose
 * fonts wrapped in view models for binding.
 */
namespace ZenreVex.DataView
{
  using System;
  using global::Common;

  using ZenreVex.Common;

  [Serializable]
  public class ConfigFilterDescription : SingleFileObject<ConfigFilterDescription>
  {
    /// <summary>
    /// Each read builds a new FontOptionsViewModel around the current I.DetailsFont. Reading it
    /// therefore also triggers the first load of I.
    /// </summary>
    public static FontOptionsViewModel DetailsFontStatic
    {
      get
      {
        return new FontOptionsViewModel(I.DetailsFont);
      }
    }

    public static FontOptionsViewModel OpearatorsFontStatic
    {
      get
      {
        return new FontOptionsViewModel(I.OperatorsFont);
      }
    }
    
    private static ConfigFilterDescription instance;

    public static ConfigFilterDescription I
    {
      // The first access loads the settings. Every later access returns that same cached object.
      get { return instance ?? (instance = new ConfigFilterDescription().Load()); }
    }

    public string Indent;

    public double LineGap;

    public double LineHeight;

    public FontOptions Header1;

    public FontOptions Header2;

    public FontOptions PlayersActionFont;

    public FontOptions VillainsActionFont;

    public FontOptions StreetFont;

    public FontOptions DetailsFont;

    public FontOptions FootnoteFont;

    public FontOptions FilterNameFont;

    public FontOptions OperatorsFont;

    public FontOptions TitleFont;

    public FontOptions DisplayOptionsFont;
  }
}
