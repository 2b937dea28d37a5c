using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ConvertFrom2_0Lib
{
	/// <summary>The 2.0 font and colour themes become templates that cells refer to by the same id.</summary>
	public class TemplatesConverter
	{
		public void ConvertFonts()
		{
			RefactoredObjectConverter.ConvertAll<Old.ThemeFont>(Environment.CurrentDirectory + "\\Config\\Fonts", ".font", oldFont =>
			{
				var template = new Template<FontOptions>(new PopupConverter().ConvertFontOptions(oldFont.FontOptions)) { Id = oldFont.Id, Name = oldFont.Name };
				new SaveLoadObjectProto().SaveObject(PathsProvider.GetAbsoluteDir<Template<FontOptions>>() + "\\" + template.GetFileName(), template);
			}, false, new SaveLoadObjectXML());
		}

		public Template<CellBackground> ConvertColorThemeToBackground(Old.ThemeColor theme)
		{
			return new Template<CellBackground>(new CellBackground { Background = theme.Color }) { Id = theme.Id, Name = theme.Name };
		}

		public Template<BorderOptions> ConvertColorThemeToTemplatedBorder(Old.ThemeColor theme)
		{
			return new Template<BorderOptions>(new BorderOptions { Brush = theme.Color, EdgeValue = 1 }) { Id = theme.Id, Name = theme.Name };
		}
	}
}
