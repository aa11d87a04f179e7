using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvroTec.UI.Dialogs;

/// <summary>
/// TextBox.PlaceholderText exists only in WinForms for .NET Core 3+; on net48 the same cue banner is set with
/// EM_SETCUEBANNER (Windows only; elsewhere the text is only kept).
/// </summary>
internal static class TextBoxPlaceholder
{
    private const int EM_SETCUEBANNER = 0x1501;
    private static readonly ConditionalWeakTable<TextBox, string> Texts = new();

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

    extension(TextBox box)
    {
        public string PlaceholderText
        {
            get => Texts.TryGetValue(box, out var text) ? text : "";
            set
            {
                Texts.Remove(box);
                Texts.Add(box, value ?? "");
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    if (box.IsHandleCreated)
                        SendMessage(box.Handle, EM_SETCUEBANNER, IntPtr.Zero, value ?? "");
                    else
                        box.HandleCreated += (_, _) => SendMessage(box.Handle, EM_SETCUEBANNER, IntPtr.Zero, box.PlaceholderText);
                }
            }
        }
    }
}
