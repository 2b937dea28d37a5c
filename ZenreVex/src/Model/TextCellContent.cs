/*
 * Describes a text cell's content for protobuf storage: its text, templatable font, color ranges,
 * alignment and an optional assigned popup. GetFiltersToImport lazily gathers the filter ids this
 * cell depends on, including those of an assigned popup's content.
 */
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;
using JetBrains.Annotations;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
   [ProtoBuf.ProtoContract]
   [ProtoBuf.ProtoInclude(100, typeof(NicknameCellContent))]
   public class TextCellContent : ProtoObject, IHasFontOptions, IPopupAssignable, IHasFiltersToImport, IHasIsDefault
   {
      [ProtoBuf.ProtoMember(1)]
      public string Text { get; set; }
      [ProtoBuf.ProtoMember(2)]
      public Templatable<FontOptions> TemplatableFontOptions { get; set; }
      [ProtoBuf.ProtoMember(3)]
      public List<ColorRange> ColorRanges { get; set; }
      [ProtoBuf.ProtoMember(4)]
      public int ColorRangesDependancyId { get; set; }
      /// <summary>
      /// IsRequired makes protobuf-net write the value even when it is the zero enum member.
      /// Without it, a saved Left or Top would be replaced on read by the constructor's Center.
      /// </summary>
      [ProtoBuf.ProtoMember(5, IsRequired = true)]
      public HorizontalAlignment HorizontalAlignment { get; set; }
      [ProtoBuf.ProtoMember(6, IsRequired = true)]
      public VerticalAlignment VerticalAlignment { get; set; }
      [ProtoBuf.ProtoMember(7)]
      public int AssignedPopupId { get; set; }
      [ProtoBuf.ProtoMember(8)]
      public bool IsPopupAssigned { get; set; }

      public TextCellContent()
      {
         HorizontalAlignment = HorizontalAlignment.Center;
         VerticalAlignment = VerticalAlignment.Center;
      }

      public TextCellContent(string text) : this()
      {
         Text = text;
      }
      [CompareIgnore]
      public FontOptions FontOptions
      {
         // Returns null until a templatable wrapper exists. The setter creates the wrapper on
         // first assignment.
         get => TemplatableFontOptions?.Value;
         set
         {
            if (TemplatableFontOptions == null)
               TemplatableFontOptions = new Templatable<FontOptions>();
            TemplatableFontOptions.SetCustomValue(value);
         }
      }

      public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
      {
         // Only a positive dependency id counts as a filter.
         if (ColorRangesDependancyId > 0)
            yield return ColorRangesDependancyId;
         if (IsPopupAssigned && AssignedPopupId != 0 && includeAssignedPopups)
         {
            var popup = AssignedPopupId.GetEntity<PopupProfile>();
            if (popup != null)
            {
               // Passing false stops the popup's content from following its own assigned popups,
               // as the same flag does here.
               foreach (var filtersToImport in popup.Popup.GetFiltersToImport(false))
               {
                  yield return filtersToImport;
               }
            }
         }
      }

      public override string ToString()
      {
         return Text;
      }
      public virtual bool IsDefault()
      {
         return string.IsNullOrEmpty(Text);
      }
   }
}
