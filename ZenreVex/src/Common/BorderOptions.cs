/*
 * Holds a border's width, colour text and which sides it covers, tagged for protobuf-net
 * serialization. It turns those fields into a WPF Thickness, and IsDefault reports whether all
 * three are still at the zero, blank, Outer state.
 */
using ProtoBuf;
using System;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    [ProtoContract]
    [Serializable]
    public class BorderOptions : IHasIsDefault
    {
        [ProtoMember(1, IsRequired = true)] 
        public double EdgeValue; //толщина бордера в пикселях - f.e. '1' means Outer border = 1px.
        [ProtoMember(2)] 
        public string Brush; //цвет бордера
        [ProtoMember(3)] 
        public BorderTypes BorderType;

        public Thickness BorderThickness
        {
            get
            {
                switch (BorderType)
                {
                    // Outer and All both give every side a width scaled by EdgeValue.
                    case BorderTypes.Outer :
                    case BorderTypes.All:    
                        return ThicknessHelper.Create(true, true, true, true).Multiply(EdgeValue);                    
                    case BorderTypes.BottomOnly:
                        return ThicknessHelper.Create(false, false, false, true).Multiply(EdgeValue);                    
                    // Inner and NoBoder return zero thickness whatever EdgeValue holds.
                    case BorderTypes.Inner:
                    case BorderTypes.NoBoder:
                        return new Thickness(0);                    
                    case BorderTypes.LeftOnly:
                        return ThicknessHelper.Create(true, false, false, false).Multiply(EdgeValue);
                    case BorderTypes.RightOnly:
                        return ThicknessHelper.Create(false, false, true, false).Multiply(EdgeValue);
                    case BorderTypes.TopOnly:
                        return ThicknessHelper.Create(false, true, false, false).Multiply(EdgeValue);
                }
                // Reached only for a BorderTypes value with no case above, such as an integer cast
                // to the enum.
                throw new InvalidOperationException();
            }
        }

        public bool IsDefault()
        {
            // Width counts as zero within 1e-05. Outer is the type that counts as default.
            return EdgeValue.IsAlmostZero(1e-05) && string.IsNullOrWhiteSpace(Brush) && BorderType == BorderTypes.Outer;
        }
    }
}
