// Stand-in for the EasyAlert native alert plug-in: alerts are printed, held open,
// and answered by the host through EasyAlert.Answer.
using System;

public enum AlertStyle { Default, SecureInput, PlainInput, LoginPassword }

public static class EasyAlert
{
    // tag, buttonIndex, text1, text2
    public static event Action<int, int, string, string> alertDismissedEvent = delegate { };

    // The one open alert.
    static bool open;
    static int openTag;
    static int openButtonCount;
    static int openFieldCount;

    /// <summary>
    /// The real plug-in shows a native dialog that the user answers; here the alert only prints and
    /// stays open until the host calls Answer, and a new alert replaces the open one.
    /// </summary>
    public static void ShowNativeAlert(int tag, AlertStyle style, string title, string message,
        string cancelButtonTitle, string[] otherButtonTitles)
    {
        if (open) Console.WriteLine("[alert] alert " + openTag + " replaced");

        Console.WriteLine("[alert] " + title);
        Console.WriteLine("[alert] " + message);
        switch (style)
        {
            case AlertStyle.SecureInput:
                Console.WriteLine("[alert]   field: secure text");
                break;
            case AlertStyle.PlainInput:
                Console.WriteLine("[alert]   field: plain text");
                break;
            case AlertStyle.LoginPassword:
                Console.WriteLine("[alert]   field 1: login");
                Console.WriteLine("[alert]   field 2: password");
                break;
        }
        Console.WriteLine("[alert]   button 0: " + cancelButtonTitle);
        int others = otherButtonTitles == null ? 0 : otherButtonTitles.Length;
        for (int i = 0; i < others; i++)
        {
            Console.WriteLine("[alert]   button " + (i + 1) + ": " + otherButtonTitles[i]);
        }

        open = true;
        openTag = tag;
        openButtonCount = 1 + others;
        openFieldCount = style == AlertStyle.LoginPassword ? 2
            : (style == AlertStyle.SecureInput || style == AlertStyle.PlainInput) ? 1 : 0;
    }

    // Host-facing: press a button of the open alert, with the texts typed into its fields.
    public static bool Answer(int buttonIndex, string text1, string text2)
    {
        if (!open)
        {
            Console.WriteLine("[alert] no alert is open");
            return false;
        }
        if (buttonIndex < 0 || buttonIndex >= openButtonCount)
        {
            Console.WriteLine("[alert] no button " + buttonIndex + " (buttons are 0.." + (openButtonCount - 1) + ")");
            return false;
        }

        int tag = openTag;
        string s1 = openFieldCount >= 1 ? (text1 ?? string.Empty) : string.Empty;
        string s2 = openFieldCount >= 2 ? (text2 ?? string.Empty) : string.Empty;
        open = false;
        openTag = 0;
        openButtonCount = 0;
        openFieldCount = 0;

        alertDismissedEvent(tag, buttonIndex, s1, s2);
        return true;
    }
}
