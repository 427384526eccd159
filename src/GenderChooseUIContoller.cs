/*
 * Stores the chosen gender as an int in PlayerPrefs under GENDER_KEY. The panel appears at start
 * only when no choice has been saved, and choosing a gender hides the view and saves the value.
 */
using GALMEZA.Portable.UI;
using UnityEngine;

public class GenderChooseUIContoller : UIController
{
    public const string GENDER_KEY = "GENDER_KEY";


    public GameObject Panel;

    public static int CurrentGender
    {
        get
        {
            if (!PlayerPrefs.HasKey(GENDER_KEY))
                return 0;
            return PlayerPrefs.GetInt(GENDER_KEY, 0);
        }
        set
        {
            // Subscribers are notified before the value is saved, so reading CurrentGender inside
            // a handler still returns the old value.
            if (OnSetGender != null)
                OnSetGender((Gender) value);

            PlayerPrefs.SetInt(GENDER_KEY, value);
        }
    }

    public static event System.Action<Gender> OnSetGender;

    public void Start()
    {
        SetActive(!PlayerPrefs.HasKey(GENDER_KEY));
    }

    public void SetGender(Gender gender)
    {
        Disable();

        CurrentGender = (int) gender;
    }

    public void SetGender(int gender)
    {
        Disable();

        CurrentGender = gender;
    }

    public override void SetActive(bool state)
    {
        Panel.SetActive(state);
    }    
}
