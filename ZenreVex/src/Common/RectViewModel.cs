/*
 * Exposes a WPF Rect as four bindable doubles, each raising a change notification when set.
 * SetModel copies X, Y, Width and Height one at a time, so four notifications fire. GetModel
 * ignores its argument and builds a fresh Rect from the current values.
 */
using System.Runtime.CompilerServices;
using Common;
using System.Windows;

namespace ZenreVex.Common
{
    public class RectViewModel :ViewModelBase<Rect>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RectViewModel(Rect model):base(model)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(Rect model)
        {
            X = model.X;
            Y = model.Y;
            Width = model.Width;
            Height = model.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Rect GetModel(Rect model)
        {
            // The Rect constructor throws for a negative width or height, so Width and Height must
            // be non-negative when this runs.
            return new Rect(X, Y, Width, Height);
        }

        private double _x;
        public double X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _x; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _x = value; RaisePropertyChanged("X"); }
        }
        
        private double _y;
        public double Y 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _y; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _y = value; RaisePropertyChanged("Y"); } 
        }

        private double _width;
        public double Width 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _width; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _width = value; RaisePropertyChanged("Width"); } 
        }

        private double _height;
        public double Height 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _height; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _height = value; RaisePropertyChanged("Height"); } 
        }

        public Point Center
        {
            // Computed on each read, so it raises no notification of its own; e.g. X 10, Width
            // 100, Y 20, Height 40 gives (60, 40).
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Point(X + Width/2, Y + Height / 2); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return GetModel().ToString();
        }
    }
}
