using System;
using System.Windows.Forms;

namespace ToolTipLibrary
{

/// <summary>
/// The shared native balloon tooltip window that BallonToolTip registers its controls with.
/// </summary>
internal class NativeTooltipWindow : NativeWindow
{
    private const int WS_POPUP = unchecked((int)0x80000000);
    private const int TTS_ALWAYSTIP = 0x01;
    private const int TTS_NOPREFIX = 0x02;
    private const int TTS_BALLOON = 0x40;

    public void CreateHandle(Control parent)
    {
        CreateParams cp = new CreateParams();
        cp.ClassName = "tooltips_class32";
        cp.Style = WS_POPUP | TTS_BALLOON | TTS_ALWAYSTIP | TTS_NOPREFIX;
        // A popup's parent is its owner, so the tips belong to the parent's window.
        cp.Parent = parent.Handle;
        CreateHandle(cp);
    }

    public bool IsHandleCreated
    {
        get
        {
            return Handle != IntPtr.Zero;
        }
    }
}

}
