/*
 * An admin UI controller with no members of its own, adding only a distinct type over
 * UIController.
 */
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.UI;
using GALMEZA.Services.PlayServices;
using GALMEZA.Survival.Person;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;

public class ServiciesAdminUIController : UIController
{
}
