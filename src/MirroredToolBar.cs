/*
 * Mirrors a Windows Forms toolbar right-to-left by adding extended window styles whenever its
 * native window is created, with a designer-visible property to switch this on or off.
 */
using System.Windows.Forms;

public class MirroredToolBar : ToolBar
{
    /// <summary>
    /// Read by CreateParams, so a change only shows in a native window created after the change.
    /// </summary>
    private bool _mirrored = true;
    private const int WS_EX_LAYOUTRTL = 0x400000;
    private const int WS_EX_NOINHERITLAYOUT = 0x100000;

    [System.ComponentModel.Localizable(true)]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.Description("Change to the right-to-left layout.")]
    [System.ComponentModel.Category("Appearance")]
    [System.ComponentModel.DefaultValue(true)]
    public bool Mirrored
    {
        get
        {
            return _mirrored;
        }
        set
        {
            if (_mirrored != value)
            {
                _mirrored = value;
                // Raises the RightToLeftChanged notification so listeners see the layout switch;
                // nothing else happens unless the value really differs.
                OnRightToLeftChanged(System.EventArgs.Empty);
            }
        }
    }
    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams ret = base.CreateParams;
            // WS_EX_LAYOUTRTL mirrors this window's own layout, and WS_EX_NOINHERITLAYOUT stops
            // child windows from inheriting that mirroring.
            if (_mirrored)
                ret.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
            return ret;
        }
    }
}
