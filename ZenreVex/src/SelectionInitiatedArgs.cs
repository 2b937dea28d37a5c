using System;using System.Diagnostics;using System.Text;using System.Runtime.CompilerServices;using System.Windows.Controls;namespace ZenreVex.Common
{
using Common;
using ZenreVex.Model;
/// <summary>
/// Selection initiated method parameters.
/// </summary>
public class SelectionInitiatedArgs
{
    #region Fields

    /// <summary>
    /// Shift key is pressed.
    /// </summary>
    public bool IsShiftPressed;
    /// <summary>
    /// Control key is pressed.
    /// </summary>
    public bool IsControlPressed;
    /// <summary>
    /// Right button key is pressed.
    /// </summary>
    public bool IsRightButtonPressed;
    /// <summary>
    /// Selection Initiated source.
    /// </summary>
    public ISelectable Source;
    /// <summary>
    /// Handled state.
    /// </summary>
    public bool Handled;

    #endregion

    public SelectionInitiatedArgs(ISelectable source, bool isControlPressed, bool isShiftPressed, bool isRightButtonPressed)
    {
        Source = source;
        IsControlPressed = isControlPressed;
        IsShiftPressed = isShiftPressed;
        IsRightButtonPressed = isRightButtonPressed;
    }
}
}
