#region Using Statements
using System;
using System.Text;
using System.Windows.Forms;
#endregion

/// <summary>
/// Collects the characters typed into the game window, which XNA's keyboard state
/// does not give. It watches the window messages of the program's message loop
/// (WM_CHAR for text, WM_KEYDOWN for Enter and Backspace); they pass through it
/// while the game loop pumps its messages.
/// </summary>
public sealed class KeyboardListener : IMessageFilter, IDisposable
{
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_CHAR = 0x0102;
    private const int VK_BACK = 0x08;
    private const int VK_RETURN = 0x0D;

    //the window whose keys are read
    private IntPtr handle;

    //characters typed since the last ClearState
    private StringBuilder typedText = new StringBuilder();

    private bool enterPressed;

    //backspaces not yet taken by WasBackspacePressed
    private int backspaceCount;

    private bool disposed;

    /// <summary>
    /// Starts listening to the keys typed into the given window.
    /// </summary>
    /// <param name="handle">handle of the game window</param>
    public KeyboardListener(IntPtr handle)
    {
        this.handle = handle;
        // The filter stays registered with the application until Dispose removes it.
        Application.AddMessageFilter(this);
    }

    /// <summary>
    /// True when Enter was pressed since the last ClearState.
    /// </summary>
    public bool WasEnterPressed()
    {
        return enterPressed;
    }

    /// <summary>
    /// The characters typed since the last ClearState.
    /// </summary>
    public string GetTypedText()
    {
        return typedText.ToString();
    }

    /// <summary>
    /// Forgets the typed characters and the Enter key. Backspaces are kept
    /// until WasBackspacePressed takes them.
    /// </summary>
    public void ClearState()
    {
        typedText.Length = 0;
        enterPressed = false;
    }

    /// <summary>
    /// Takes one pressed Backspace; true if there was one.
    /// </summary>
    public bool WasBackspacePressed()
    {
        if (backspaceCount == 0)
        {
            return false;
        }

        backspaceCount--;
        return true;
    }

    public bool PreFilterMessage(ref Message m)
    {
        if ((m.Msg == WM_CHAR || m.Msg == WM_KEYDOWN) && IsGameWindow(m.HWnd))
        {
            // WParam is pointer-sized; reading it through ToInt64 works the same in 32- and 64-bit
            // processes.
            int code = (int)m.WParam.ToInt64();

            if (m.Msg == WM_CHAR)
            {
                // Codes below 32 are control characters such as Backspace (8) and Enter (13). They
                // are left out of the text and read from WM_KEYDOWN instead. A character outside
                // the basic plane arrives as two WM_CHAR messages, one per UTF-16 unit, and both
                // are appended.
                if (code >= 32)
                {
                    typedText.Append((char)code);
                }
            }
            else if (code == VK_RETURN)
            {
                enterPressed = true;
            }
            else if (code == VK_BACK)
            {
                // Key repeat sends WM_KEYDOWN again while Backspace is held, so each repeat adds
                // one more to the count.
                backspaceCount++;
            }
        }

        //the message goes on to its window
        return false;
    }

    /// <summary>
    /// Whether a message for this window concerns the game: the game window itself, a control
    /// in the same form, or the window the game is shown in (the framed form when embedded).
    /// </summary>
    private bool IsGameWindow(IntPtr hwnd)
    {
        if (hwnd == handle)
        {
            return true;
        }

        // Control.FromHandle returns null for windows that are not Windows Forms controls. Such a
        // window counts only if it is the game window itself.
        Control control = Control.FromHandle(hwnd);
        if (control == null)
        {
            return false;
        }

        Control top = control.TopLevelControl ?? control;
        Control game = Control.FromHandle(handle);

        return (game != null && top == (game.TopLevelControl ?? game)) || (Bootstrap.MainForm != null && top == Bootstrap.MainForm);
    }

    /// <summary>
    /// Stops listening.
    /// </summary>
    public void Dispose()
    {
        if (!disposed)
        {
            disposed = true;
            Application.RemoveMessageFilter(this);
        }
    }
}
