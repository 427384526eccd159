/*
 * A UIController with no added behaviour, for panels that need only the base class.
 */
using GALMEZA.Portable.UI;

public class SimpleUIController : UIController
{
}
