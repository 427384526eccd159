// Stand-in for Stan's Assets' example status bars (SA_StatusBar, UM_ExampleStatusBar): they keep and log the text.
using UnityEngine;

public static class SA_StatusBar
{
    private static string _text = string.Empty;

    public static string text
    {
        get { return _text; }
        set
        {
            _text = value;
            Debug.Log("[SA_StatusBar] " + value);
        }
    }
}

public static class UM_ExampleStatusBar
{
    private static string _text = string.Empty;

    public static string text
    {
        get { return _text; }
        set
        {
            _text = value;
            Debug.Log("[UM_ExampleStatusBar] " + value);
        }
    }
}
