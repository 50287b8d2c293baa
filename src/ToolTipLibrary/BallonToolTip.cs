/*
 * Extender provider that lets each form control carry tooltip text and shows it through one shared
 * native tooltip window. Text is kept in a hashtable keyed by control, and GetToolTip reads it
 * back. When a control's handle is created, the shared window is created on demand under that
 * control's top-level control, gets the stored Active and ShowAlways states, and the control is
 * registered as a tool with its text and a fixed font. When the handle is destroyed, the control
 * is unregistered and, unless the handle is being recreated, its text is dropped and its event
 * handlers are detached. Active and ShowAlways are sent to the
 * native window at once if it exists; otherwise they are stored until it is created.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ToolTipLibrary
{

[
    ProvideProperty("ToolTip", typeof(Control))
]
public class BallonToolTip : Component, IExtenderProvider
{
    #region Constants
    /// <summary>
    /// Message ids are WM_USER (0x400) plus an offset. The ANSI or wide variant of the add, update
    /// and delete messages is picked in the constructor.
    /// </summary>
    private const int TTM_TRACKACTIVATE = 0x0400 + 17;
    private const int TTF_CENTERTIP = 0x0002;
    private const int TTF_TRANSPARENT = 0x0100;
    private const int TTM_ACTIVATE = 0x0400 + 1;
    private const int TTF_SUBCLASS = 0x0010;
    private const int TTF_IDISHWND = 0x0001;
    private const int TTM_ADDTOOLA = 0x400 + 4;
    private const int TTM_ADDTOOLW = 0x400 + 50;
    private const int TTM_UPDATETIPTEXTA = 0x400 + 12;
    private const int TTM_UPDATETIPTEXTW = 0x400 + 57;
    private const int TTM_DELTOOLA = 0x400 + 5;
    private const int TTM_DELTOOLW = 0x400 + 51;
    #endregion
    #region Private Properties
    private NativeTooltipWindow m_window;
    private Hashtable m_controls;
    private bool m_active;
    private bool m_showAlways;
    private System.ComponentModel.Container components;
    /// <summary>
    /// Font family used at size 10 for every tip when a tool is added; made once, in m_hfont.
    /// </summary>
    private string tipFont = "Alp Ekran";
    private IntPtr m_hfont;
    private readonly int WM_SETFONT = 0x0030;
    #endregion
    #region Constructor/Destructor
    public BallonToolTip()
    {
        m_controls = new Hashtable();
        m_active = true;
        m_showAlways = false;
        m_window = new NativeTooltipWindow();
        // A one-byte system default character size selects the ANSI message variants; any other
        // size selects the wide ones.
        if (Marshal.SystemDefaultCharSize == 1)
        {
            TTM_ADDTOOL = TTM_ADDTOOLA;
            TTM_UPDATETIPTEXT = TTM_UPDATETIPTEXTA;
            TTM_DELTOOL = TTM_DELTOOLA;
        }
        else
        {
            TTM_ADDTOOL = TTM_ADDTOOLW;
            TTM_UPDATETIPTEXT = TTM_UPDATETIPTEXTW;
            TTM_DELTOOL = TTM_DELTOOLW;
        }
        InitializeComponent();
    }
    public BallonToolTip(IContainer container)
        : this()
    {
        container.Add(this);
    }
    protected override void Dispose(bool disposing)
    {
        // The native window is created lazily by CreateWindowHandle, so there may be no handle to
        // destroy.
        if (m_window.Handle != IntPtr.Zero)
        {
            m_window.DestroyHandle();
        }
        base.Dispose(disposing);
    }
    #endregion
    #region Designer generated code
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }
    #endregion
    #region Public Properties

    [Description("Determines if the tooltip is active.  Tips will not appear if the ToolTip is not active.")]
    [DefaultValue(true), Category("Misc")]
    public bool Active
    {
        get
        {
            return m_active;
        }
        set
        {
            if ((m_active != value))
            {
                m_active = value;
                // Before the window exists, the value is only stored; CreateWindowHandle sends it
                // when the window is created.
                if ((m_window.IsHandleCreated))
                {
                    NativeMethods.SendMessage(m_window.Handle, TTM_ACTIVATE, value ? 1 : 0, 0);
                }
            }
        }
    }

    [Category("Misc"), Description("If true, tips are always displayed, even if the mouse is not over the control")]
    [DefaultValue(false)]
    public bool ShowAlways
    {
        get
        {
            return m_showAlways;
        }
        set
        {
            if ((value != m_showAlways))
            {
                m_showAlways = value;
                // SetTrackActive applies the new value to every registered control; without a
                // window, CreateWindowHandle applies it later.
                if ((m_window.IsHandleCreated))
                {
                    SetTrackActive();
                }
            }
        }
    }
    #endregion
    #region Private Methods
    [
        DefaultValue("")
    ]
    public string GetToolTip(Control control)
    {
        // A control with no stored entry yields "", which matches the DefaultValue attribute.
        string value = (string)m_controls[control];
        if ((value == null))
            return "";
        return value;
    }

    public void SetToolTip(Control control, string caption)
    {
        // A control already registered only has its text updated.
        bool known = m_controls.ContainsKey(control);
        UpdateControlText(control, caption);
        if (known)
            return;
        control.HandleCreated += HandleCreated;
        control.HandleDestroyed += HandleDestroyed;
        if (control.IsHandleCreated)
            CreateToolTip(control);
    }

    private NativeMethods.TOOLINFO GetToolInfo(Control control, string text)
    {
        return GetToolInfo(control, text, 0);
    }
    private NativeMethods.TOOLINFO GetToolInfo(Control control, string text, int flags)
    {
        var info = new NativeMethods.TOOLINFO(flags);
        // With TTF_IDISHWND, uId is read as the control's window handle and not as a
        // numeric id.
        info.flags |= TTF_IDISHWND;

        info.uId = control.Handle;
        info.text = text;
        return info;
    }


    bool IExtenderProvider.CanExtend(object extendee)
    {
        // Every Control, and nothing else, gets the provided ToolTip property.
        return extendee is Control;
    }

    private void HandleCreated(object sender, EventArgs e)
    {
        CreateToolTip((Control)sender);
    }
    private void HandleDestroyed(object sender, EventArgs e)
    {
        RemoveControl((Control)sender);
    }
    private void SetTrackActive()
    {
        foreach (Control c in m_controls.Keys)
        {
            // Null text is passed because this message only needs the tool's identity.
            NativeMethods.TOOLINFO info = GetToolInfo(c, null);
            NativeMethods.SendMessage(m_window.Handle, TTM_TRACKACTIVATE, m_showAlways ? 1 : 0, ref info);
        }
    }
    private void CreateToolTip(Control control)
    {
        CreateWindowHandle(control);
        string tip = GetToolTip(control);
        // Adds TTF_SUBCLASS and TTF_TRANSPARENT (0x0010 | 0x0100), which together with
        // TTF_IDISHWND give flags 0x0111. The tooltip then watches the control's mouse messages
        // itself.
        var info = GetToolInfo(control, tip, TTF_SUBCLASS | TTF_TRANSPARENT);

        NativeMethods.SendMessage(m_window.Handle, TTM_ADDTOOL, 0, ref info);
        if (m_hfont == IntPtr.Zero)
            using (Font f = new Font(tipFont, 10))
                m_hfont = f.ToHfont();
        // An lParam of 1 asks the tooltip window to redraw with the new font.
        NativeMethods.SendMessage(m_window.Handle, WM_SETFONT, m_hfont, 1);
    }
    private void UpdateControlText(Control control, string text)
    {
        // The text is stored first, so a control without a handle gets it later when CreateToolTip
        // runs.
        m_controls[control] = text;
        if (control.IsHandleCreated)
        {
            var info = GetToolInfo(control, text);
            NativeMethods.SendMessage(m_window.Handle, TTM_UPDATETIPTEXT, 0, ref info);
        }
    }

    private void RemoveControl(Control control)
    {
        // A control whose handle is recreated keeps its text and gets its tool back in
        // HandleCreated.
        if (!control.RecreatingHandle)
        {
            control.HandleCreated -= HandleCreated;
            control.HandleDestroyed -= HandleDestroyed;
            m_controls.Remove(control);
        }
        // Without the native window, no tool can have been registered, so there is nothing to
        // delete.
        if ((m_window.IsHandleCreated))
        {
            NativeMethods.TOOLINFO info = GetToolInfo(control, null);
            NativeMethods.SendMessage(m_window.Handle, TTM_DELTOOL, 0, ref info);
        }
    }
    private void CreateWindowHandle(Control control)
    {
        if ((!m_window.IsHandleCreated))
        {
            // Only the first control to get a handle creates the window, and it becomes the owner
            // for all later controls.
            m_window.CreateHandle(control.TopLevelControl);
            // Sends the Active and ShowAlways values that the setters stored while no window
            // existed.
            NativeMethods.SendMessage(m_window.Handle, TTM_ACTIVATE, m_active ? 1 : 0, 0);
            if ((m_showAlways))
                SetTrackActive();
        }
    }

    #endregion
    /// <summary>
    /// Set once in the constructor, depending on the system character size.
    /// </summary>
    private readonly int TTM_ADDTOOL;
    private readonly int TTM_UPDATETIPTEXT;
    private readonly int TTM_DELTOOL;
}

}
