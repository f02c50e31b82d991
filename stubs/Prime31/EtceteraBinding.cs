// Stand-in for the Prime31 Etcetera plug-in: opening a web or store address just prints it.
using System;

public static class EtceteraBinding
{
    public static void openURL(string url)
    {
        Console.WriteLine("[browser] opening " + url);
    }
}
