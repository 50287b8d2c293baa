/*
 * Extends TabControl with a Mirrored switch. When the switch is on, the Win32 right-to-left layout
 * styles are added to the native window's creation parameters, which mirrors both the tab headers
 * and the page contents.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace pe1
{
/// <summary>
/// TabControl with mirror option.
/// </summary>
public class MirroredTabControl : TabControl
{
    private const int WS_EX_LAYOUTRTL = 0x400000;
    private const int WS_EX_NOINHERITLAYOUT = 0x100000;
    private bool _mirrored = false;

    /// <summary>
    /// Gets/sets wheter tab control should be mirrored.
    /// (Controls alignment of tab headers and tab page content.)
    /// </summary>
    [Description("Change to the right-to-left layout.")]
    [DefaultValue(false)]
    [Localizable(true)]
    [Category("Appearance")]
    [Browsable(true)]
    public bool Mirrored
    {
        get { return _mirrored; }
        set
        {
            if (_mirrored != value)
            {
                _mirrored = value;
                this.OnRightToLeftChanged(EventArgs.Empty);
            }
        }
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams parms = base.CreateParams;

            // Both styles are set together. LAYOUTRTL mirrors this window, and NOINHERITLAYOUT
            // stops its child windows from inheriting the mirrored layout. They are read only when
            // the window handle is created.
            if (_mirrored)
                parms.ExStyle |= (WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT);

            return parms;
        }
    }
}
}
