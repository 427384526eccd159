// Stand-in for Stan's Assets' example status bars (SA_StatusBar, UM_ExampleStatusBar): they log the text.
using UnityEngine;

public static class SA_StatusBar
{
    public static string text
    {
        set { Debug.Log("[SA_StatusBar] " + value); }
    }
}

public static class UM_ExampleStatusBar
{
    public static string text
    {
        set { Debug.Log("[UM_ExampleStatusBar] " + value); }
    }
}
