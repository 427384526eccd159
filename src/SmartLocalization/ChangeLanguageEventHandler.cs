using UnityEngine;

namespace SmartLocalization
{

    /// <summary>
    /// Language change is completed.
    /// </summary>
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
}
